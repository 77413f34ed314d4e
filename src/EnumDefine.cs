using System.Collections.Generic;

//通用
public enum EGameId//用于跳入统一游戏Main
{
    Jump,
    Tower,
    TYT,
    Game2048,
    Knife,
    Star,
    PuzzleBall,
    Snake,
    TQWZ,
}

public enum E_SaveType
{
    StarScece,

}


public enum E_SceneType
{
    Start,
    Hall,
    Star,
    JumpNew,
    Game2048,
    MineMenu,
    MineMap,
    KnifeHome,
    KnifeGame,
    BallTQWZ,
    BallTQSW,
    BallTYT,
    Tower,
    Snake,
    Perish,
    GroupStarMain,
    PuzzleBall_Main,
    PuzzleBall_SelectLevel,
}

public enum E_StartUpType
{
    None,
    Addit,//附加的场景


    FirstUI,
    SecondUI,

    /// <summary>
    /// Keep this last so it stays one past the final real entry.
    /// </summary>
    Max,
}

public enum E_AdsMode
{
    simple,
    Polling,
}

public enum E_AdProvider
{
    Dummy,
    UnityAds,
    Vungle,
    FBAudienceNetwork,
    Chartboost,
    GoogleAdmob,
}
public enum E_AdType
{
    None,
    Tencent,
    Google4399S,
    Google,
    Oppo,
    XiaoMi,
    Vivo,
    /// <summary>
    /// Keep this last so it stays one past the final real entry.
    /// </summary>
    Max,
}
public enum DialogType
{
    QuitGame,  // Popup with Yes or No buttons
    Pause,     // Popup with Continue, Settings and Quit buttons
    Settings,   // Popup with Sound off/on, Sfx off/on and Back buttons
    YesNo,      // Basic Popup with two buttons
    Ok,          // Basic popup with one button
    Shop,
    Win,
    RateGame
}

public enum DialogShow
{
    DONT_SHOW_IF_OTHERS_SHOWING,  // Dialog will be displayed only there's no other displayed
    REPLACE_CURRENT,              // Replace the current displayed dialog (if there's one)
    STACK,                        // Stack the current displayed dialog (if there's one)
    SHOW_PREVIOUS,                // Displayed the previous instance of the current dialog
    OVER_CURRENT                  // Place over the current dialog
}

public enum MoveDir
{
    /// <summary>
    /// NONE is 0, so default(MoveDir) means no movement.
    /// </summary>
    NONE,
    LEFT,
    RIGHT,
    UP,
    DOWN,
}

public enum GameManagerState
{
    STARTING,
    SPAWNING,
    MOVING,
    MERGING,
    CHECKING,
    WAITING,

    //终局状态
    WIN,
    GAMEOVER,
}

public enum GameManagerStateTran
{
    DONE,    // Wait for user action
    MOVE,    // Process user movement    移动并合并的状态
    SPAWN,   // Spawn new tile           生产新rect
    CHECK,   // Check win or gameover?
    MERGE,   // 合并过程
    WIN,
    LOSE,
}

public enum EventDefine
{
    /// <summary>
    /// Later members count up from 7000, so Sound_SaveVolume is 7003 and Knife_SetAppleCnt is 7006.
    /// </summary>
    Sound_UIBtnClick_Normal = 7000,//通用按钮点击音效
    Sound_ModifyMusicVolume,
    Sound_ModifySoundVolume,
    Sound_SaveVolume,

    //接苹果
    Knife_ShowShopUI,
    Knife_UpdateShopUI,
    Knife_SetAppleCnt,
}

/// <summary>
/// Failed is 0, so default(RewardVideoResult) is Failed, not None.
/// </summary>
public enum RewardVideoResult
{
    Failed,
    Skipped,
    Finished,
    None,
}

/// <summary>
/// Values start at 1, so default(RewardVideoState) is 0 and matches no member.
/// </summary>
public enum RewardVideoState
{
    Failed = 1,              // Video load refresh failed
    Refreshing = 2,          // Video is loading (refreshing)
    Ready = 3,               // Video is ready to show
    MaxVideosWatched = 4     // User reach max videos watched per day
}

public enum E_UIType
{
    Tip,
    Star_Main,
    Star_Game,//游戏本身的UI
    Star_Setting, //设置界面
    Star_Reward, //奖品界面
    Star_Fail,//失败界面
    Star_JiaYou,//加油界面
    /// <summary>
    /// Equals the number of entries before it (Tip 0 through Star_JiaYou 6 gives 7); keep it last.
    /// </summary>
    Cnt,
}
