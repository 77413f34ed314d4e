namespace GameCore
{
    public enum EMessageType
    {
        /// <summary>
        /// None is 0, so a default value means no message. The rest count up from 1 in order, so
        /// add new kinds at the end.
        /// </summary>
        None = 0,
        //显示提示通关了，时间
        ShowPassTip,
        //提示选择正确的答案
        ShowErrorTip,
        //初始化金币物品
        InitCoin,
        //解锁小游戏
        UnLockedGame,
        //未解锁小游戏
        LockedGame,
        //提示
        ShowTip,
        //关闭提示
        CloseTip,
        //初始化签到UI
        InitSignUI,
        //改变商店金币
        InitShopCoin,
        //初始化观看视频的值
        InitLookAdCount,
        //初始化每日分享游戏的值
        InitShareCount,
        //初始化小游戏内的小提示按钮
        InitTipButtonText,
        //显示弹窗
        ShowDialog,
        //更新设置UI
        UpdateSettingUI,
    }
}
