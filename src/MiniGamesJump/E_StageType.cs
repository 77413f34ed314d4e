/*
 * Platform kinds: cube and cylinder variants plus prop shapes such as a chair and a piano.
 */
namespace MiniGamesJump
{
    /// <summary>
    /// 平台类型
    /// </summary>
    public enum E_StageType
    {
        Cube,
        CubeNormal,
        CubeSpecial,
        CylinderNormal,
        CylinderSpecial,
        Chair,
        Unbrella,
        Cup,
        Piano,
        Robot,
        MoFang
    }
}
