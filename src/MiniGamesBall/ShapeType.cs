/*
 * The four shapes; ToString of a value gives the pool name.
 */
namespace MiniGamesBall
{
    /// <summary>
    /// 方块类型，名字同时是对象池的名字
    /// </summary>
    public enum ShapeType
    {
        Circular,
        Cross,
        Square,
        Triangle
    }
}
