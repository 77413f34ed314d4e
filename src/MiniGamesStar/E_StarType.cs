/*
 * Five colours; ToString of each value gives its atlas sprite name.
 */
namespace MiniGamesStar
{
    /// <summary>
    /// 星星颜色（也是图集中的图片名）
    /// </summary>
    public enum E_StarType
    {
        Blue,
        Green,
        Purple,
        Red,
        Yellow,
    }
}
