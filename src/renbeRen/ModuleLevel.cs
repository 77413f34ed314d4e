/*
 * These fields are static, so the chosen rows, columns and bomb count survive scene loads; all of
 * them start at zero.
 */
namespace renbeRen
{
    /// <summary>
    /// 菜单选的难度：行数、列数、炸弹数，MineMap 建棋盘时读取
    /// </summary>
    public static class ModuleLevel
    {
        public static int rows;
        public static int cols;
        public static int bombs;
    }
}
