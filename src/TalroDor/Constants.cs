/*
 * Tag names that are compared with GameObject tags; each must exactly match a tag defined in the
 * project.
 */
namespace TalroDor
{
    /// <summary>
    /// 标签名：球、地面、可击打的砖块、可拾取的道具
    /// </summary>
    public static class Constants
    {
        public const string BALL_TAG = "Ball";
        public const string FLOOR_TAG = "Floor";
        public const string HITABLE_TAG = "Hitable";
        public const string PICKABLE_TAG = "Pickable";
    }
}
