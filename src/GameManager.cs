/*
 * Holds the apple count in an obscured int and sends Knife_SetAppleCnt with the new value on every
 * set.
 */
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// 接苹果：苹果总数，变化时通知界面
/// </summary>
public static class GameManager
{
    private static ObscuredInt _apple;

    public static ObscuredInt Apple
    {
        get { return _apple; }
        set
        {
            _apple = value;
            EventMgr.Instance.SendEvent(EventDefine.Knife_SetAppleCnt, _apple);
        }
    }
}
