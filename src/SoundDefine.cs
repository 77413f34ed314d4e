/// <summary>
/// 声音字段定义
/// </summary>
public class SoundDefine
{
    /// <summary>
    /// Star_Bg ids sit in the 1000 range. All other sounds count up from 2001, and the Jump ids
    /// continue after Star.
    /// </summary>
    public const int Star_Bg_GuZhang = 1001;//鼓掌
    public const int Star_Bg_GameOver = 1002;//失败音乐
    public const int Star_ClickButton = 2001;//点击按钮声音
    public const int Star_PopStar = 2002;//消除时候的点击
    public const int Star_Select = 2003;//选中

    public const int Jump_Start = 2004;//跳跳小鸟开始
    public const int Jump_ArriveCenter = 2005;//跳跳小鸟中心
    public const int Jump_ArriveNormal = 2006;//跳跳小鸟普通
    public const int Jump_Dead = 2007;//跳跳小鸟死亡
    public const int Jump_DunXia = 2008;//跳跳小鸟躺下
}
