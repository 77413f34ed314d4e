/*
 * Plain data record of three strings, an asset's short name, its full name and an AbName, filled
 * by the constructor.
 */
namespace SeldeNex
{
    public class AbInfo
    {
        public string AssetName;
        public string FullName;
        public string AbName;

        public AbInfo(string assetName, string fullName, string abName)
        {
            AssetName = assetName;
            FullName = fullName;
            AbName = abName;
        }
    }
}
