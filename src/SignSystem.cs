/*
 * Runs the daily sign-in reward. Signed and VideoSigned each check
 * DateInfo.Instance.CheckDateTime(), bump and save the shared sign-in count and time, pay the
 * reward for the new count, then raise InitSignUI so the sign panel redraws. The reward follows a
 * seven-day cycle taken from signedCount % 7. In the first seven sign-ins, days 3, 5 and 7 unlock
 * PuzzleBall, Snake and TQWZ; every other day pays coins. After day 7, coins replace those unlocks
 * too. The video path runs the same cycle at double the coin amounts.
 */
using GameCore;
using MiniGamesHall;
using System;
using UnityEngine;

public class SignSystem : MonoBehaviour
{
    /// <summary>
    /// Set by the first SignSystem to wake. Other scripts reach sign-in through this, so one must
    /// exist before they call Signed or VideoSigned.
    /// </summary>
    public static SignSystem instance;
    void Awake()
    {
        // Only the first instance registers; a later copy leaves the existing reference in place.
        if (instance == null)
        {
            instance = this;
        }
    }
    //普通签到
    public void Signed(Transform originTrans, Transform targetTrans)
    {
        // Nothing runs and nothing is saved unless CheckDateTime() returns true, so a blocked call
        // has no effect.
        if (DateInfo.Instance.CheckDateTime())
        {
            // The count goes up before the reward is chosen, so the switch sees the new count. The
            // first sign-in runs with 1 and lands in case 1.
            DateInfo.Instance.signedCount++;
            DateInfo.Instance.dateTime = DateTime.Now.ToString();
            // Count and time go to PlayerPrefs under "SignedCount" and "DateTime" so the cycle
            // position lasts between sessions. The time is the local DateTime.Now text.
            PlayerPrefs.SetInt("SignedCount", DateInfo.Instance.signedCount);
            PlayerPrefs.SetString("DateTime", DateTime.Now.ToString());
            // The two transforms are passed on as the start and end points of the coin animation.
            SignUnLockedGame(originTrans, targetTrans);
            // Listeners get the updated count; SignUI.InitSignedUI uses it to tick off days and
            // lock the buttons.
            EventDispatcher.TriggerEvent(EMessageType.InitSignUI, DateInfo.Instance.signedCount);
        }
    }
    //视频签到
    public void VideoSigned(Transform originTrans, Transform targetTrans)
    {
        // Same steps as Signed. The only difference is that the reward comes from
        // VideoSignUnLockedGame, so coin days pay double.
        if (DateInfo.Instance.CheckDateTime())
        {
            DateInfo.Instance.signedCount++;
            DateInfo.Instance.dateTime = DateTime.Now.ToString();
            PlayerPrefs.SetInt("SignedCount", DateInfo.Instance.signedCount);
            PlayerPrefs.SetString("DateTime", DateTime.Now.ToString());
            VideoSignUnLockedGame(originTrans, targetTrans);
            EventDispatcher.TriggerEvent(EMessageType.InitSignUI, DateInfo.Instance.signedCount);
        }
    }
    #region 签到解锁游戏
    /// <summary>
    /// Picks the normal reward from the current signedCount, so the count must already be
    /// incremented. Coin days add coins through CoinSystem and start CoinsEffect from originTrans
    /// to targetTrans. InitCoin is raised only when that effect calls back, so the coin display
    /// refreshes after the animation. Unlock days show tipUI, mark the game in
    /// CoinSystem.dicUnLockedGame, raise UnLockedGame and open a dialog.
    /// </summary>
    public void SignUnLockedGame(Transform originTrans, Transform targetTrans)//普通签到
    {
        // Position in the seven-day cycle. For example, a count of 10 gives 10 % 7 = 3. The same
        // case number means different things in the first week and in later weeks, so each unlock
        // case also checks the raw count.
        switch (DateInfo.Instance.signedCount % 7)
        {
            // Day 7 of a cycle. A count of exactly 7 unlocks TQWZ, while 14, 21 and so on pay 300
            // coins. If the count were 0 here, neither branch would match and nothing would be
            // given.
            case 0:
                if (DateInfo.Instance.signedCount > 7)
                {
                    CoinSystem.instance.AddCoin(300);
                    CoinsEffect.instance.Play(originTrans, targetTrans, () =>
                   {
                       EventDispatcher.TriggerEvent(EMessageType.InitCoin);
                   });
                }
                else if (DateInfo.Instance.signedCount == 7)
                {
                    // tipUI stays visible until the dialog's positive button hides it.
                    UIHall.tipUI.gameObject.SetActive(true);
                    // The dictionary is indexed directly by key, so the entry is created or
                    // overwritten without any check.
                    CoinSystem.dicUnLockedGame[EGameId.TQWZ] = true;
                    EventDispatcher.TriggerEvent(EMessageType.UnLockedGame, EGameId.TQWZ);
                    // "GameId" keeps only the most recently unlocked game; each unlock overwrites
                    // it.
                    PlayerPrefs.SetInt("GameId", (int)EGameId.TQWZ);
                    // Language 0 shows the Chinese dialog and 1 the English one. Any other value
                    // raises no dialog, so nothing hides tipUI.
                    if (ReliveData.lanuageValue == 0)
                    {
                        EventDispatcher.TriggerEvent(EMessageType.ShowDialog, "提示", "签到成功，成功解锁游戏-消除方块", new DelPositive(() =>
                        {
                            UIHall.tipUI.gameObject.SetActive(false);
                        }));
                    }
                    else if (ReliveData.lanuageValue == 1)
                    {
                        EventDispatcher.TriggerEvent(EMessageType.ShowDialog, "Tip", "New game Ball King successfully unclocked!", new DelPositive(() =>
                        {
                            UIHall.tipUI.gameObject.SetActive(false);
                        }));
                    }
                }
                break;
            // Cycle day 1 pays 20 coins in every week, including the first.
            case 1:
                CoinSystem.instance.AddCoin(20);
                CoinsEffect.instance.Play(originTrans, targetTrans, () =>
                {
                    EventDispatcher.TriggerEvent(EMessageType.InitCoin);
                });
                break;
            // Cycle day 2 pays 50 coins in every week.
            case 2:
                CoinSystem.instance.AddCoin(50);
                CoinsEffect.instance.Play(originTrans, targetTrans, () =>
                {
                    EventDispatcher.TriggerEvent(EMessageType.InitCoin);
                });
                break;
            case 3:
                // Counts 1 to 7 are the first week, so only a count of exactly 3 unlocks
                // PuzzleBall. A count of 10 lands here and pays 100 coins instead.
                if (DateInfo.Instance.signedCount <= 7)
                {
                    UIHall.tipUI.gameObject.SetActive(true);
                    CoinSystem.dicUnLockedGame[EGameId.PuzzleBall] = true;
                    EventDispatcher.TriggerEvent(EMessageType.UnLockedGame, EGameId.PuzzleBall);
                    PlayerPrefs.SetInt("GameId", (int)EGameId.PuzzleBall);
                    if (ReliveData.lanuageValue == 0)
                    {
                        EventDispatcher.TriggerEvent(EMessageType.ShowDialog, "提示", "签到成功，成功解锁游戏-拼图", new DelPositive(() =>
                        {
                            UIHall.tipUI.gameObject.SetActive(false);
                        }));
                    }
                    else if (ReliveData.lanuageValue == 1)
                    {
                        EventDispatcher.TriggerEvent(EMessageType.ShowDialog, "Tip", "New game Stars Tunnel successfully unclocked!", new DelPositive(() =>
                        {
                            UIHall.tipUI.gameObject.SetActive(false);
                        }));
                    }
                }
                else
                {
                    CoinSystem.instance.AddCoin(100);
                    CoinsEffect.instance.Play(originTrans, targetTrans, () =>
                    {
                        EventDispatcher.TriggerEvent(EMessageType.InitCoin);
                    });
                }
                break;
            // Cycle day 4 pays 120 coins in every week.
            case 4:
                CoinSystem.instance.AddCoin(120);
                CoinsEffect.instance.Play(originTrans, targetTrans, () =>
                {
                    EventDispatcher.TriggerEvent(EMessageType.InitCoin);
                });
                break;
            case 5:
                // Only a count of exactly 5 unlocks Snake. Counts 12, 19 and later pay 160 coins
                // instead.
                if (DateInfo.Instance.signedCount <= 7)
                {
                    UIHall.tipUI.gameObject.SetActive(true);
                    CoinSystem.dicUnLockedGame[EGameId.Snake] = true;
                    EventDispatcher.TriggerEvent(EMessageType.UnLockedGame, EGameId.Snake);
                    PlayerPrefs.SetInt("GameId", (int)EGameId.Snake);
                    if (ReliveData.lanuageValue == 0)
                    {
                        EventDispatcher.TriggerEvent(EMessageType.ShowDialog, "提示", "签到成功，成功解锁游戏-贪吃蛇", new DelPositive(() =>
                        {
                            UIHall.tipUI.gameObject.SetActive(false);
                        }));
                    }
                    else if (ReliveData.lanuageValue == 1)
                    {
                        EventDispatcher.TriggerEvent(EMessageType.ShowDialog, "Tip", "New game Snake successfully unclocked!", new DelPositive(() =>
                        {
                            UIHall.tipUI.gameObject.SetActive(false);
                        }));
                    }
                }
                else
                {
                    CoinSystem.instance.AddCoin(160);
                    CoinsEffect.instance.Play(originTrans, targetTrans, () =>
                    {
                        EventDispatcher.TriggerEvent(EMessageType.InitCoin);
                    });
                }
                break;
            // Cycle day 6 pays 200 coins in every week.
            case 6:
                CoinSystem.instance.AddCoin(200);
                CoinsEffect.instance.Play(originTrans, targetTrans, () =>
                {
                    EventDispatcher.TriggerEvent(EMessageType.InitCoin);
                });
                break;
            // For a non-negative count, % 7 always gives 0 to 6, so this branch runs only for a
            // negative count, because C# % keeps the sign of the left operand. It hides tipUI.
            default:
                UIHall.tipUI.gameObject.SetActive(false);
                break;
        }
    }


    /// <summary>
    /// Video version of the cycle, with the same unlock days but twice the coins of
    /// SignUnLockedGame on each coin day: 40, 100, 200, 240, 320, 400, 600 against 20, 50, 100,
    /// 120, 160, 200, 300.
    /// </summary>
    public void VideoSignUnLockedGame(Transform originTrans, Transform targetTrans)//视频签到
    {
        switch (DateInfo.Instance.signedCount % 7)
        {
            case 0:
                // After the first week, day 7 pays 600 coins. A count of exactly 7 unlocks TQWZ,
                // as in the normal path.
                if (DateInfo.Instance.signedCount > 7)
                {
                    CoinSystem.instance.AddCoin(600);
                    CoinsEffect.instance.Play(originTrans, targetTrans, () =>
                    {
                        EventDispatcher.TriggerEvent(EMessageType.InitCoin);
                    });
                }
                else if (DateInfo.Instance.signedCount == 7)
                {
                    UIHall.tipUI.gameObject.SetActive(true);
                    CoinSystem.dicUnLockedGame[EGameId.TQWZ] = true;
                    EventDispatcher.TriggerEvent(EMessageType.UnLockedGame, EGameId.TQWZ);
                    PlayerPrefs.SetInt("GameId", (int)EGameId.TQWZ);
                    if (ReliveData.lanuageValue == 0)
                    {
                        EventDispatcher.TriggerEvent(EMessageType.ShowDialog, "提示", "签到成功，成功解锁游戏-消除方块", new DelPositive(() =>
                        {
                            UIHall.tipUI.gameObject.SetActive(false);
                        }));
                    }
                    else if (ReliveData.lanuageValue == 1)
                    {
                        EventDispatcher.TriggerEvent(EMessageType.ShowDialog, "Tip", "New game Ball King successfully unclocked!", new DelPositive(() =>
                        {
                            UIHall.tipUI.gameObject.SetActive(false);
                        }));
                    }
                }
                break;
            case 1:
                CoinSystem.instance.AddCoin(40);
                CoinsEffect.instance.Play(originTrans, targetTrans, () =>
                {
                    EventDispatcher.TriggerEvent(EMessageType.InitCoin);
                });
                break;
            case 2:
                CoinSystem.instance.AddCoin(100);
                CoinsEffect.instance.Play(originTrans, targetTrans, () =>
                {
                    EventDispatcher.TriggerEvent(EMessageType.InitCoin);
                });
                break;
            case 3:
                // A count of exactly 3 unlocks PuzzleBall, while 10, 17 and later pay 200 coins.
                if (DateInfo.Instance.signedCount <= 7)
                {
                    UIHall.tipUI.gameObject.SetActive(true);
                    CoinSystem.dicUnLockedGame[EGameId.PuzzleBall] = true;
                    EventDispatcher.TriggerEvent(EMessageType.UnLockedGame, EGameId.PuzzleBall);
                    PlayerPrefs.SetInt("GameId", (int)EGameId.PuzzleBall);
                    if (ReliveData.lanuageValue == 0)
                    {
                        EventDispatcher.TriggerEvent(EMessageType.ShowDialog, "提示", "签到成功，成功解锁游戏-拼图", new DelPositive(() =>
                        {
                            UIHall.tipUI.gameObject.SetActive(false);
                        }));
                    }
                    else if (ReliveData.lanuageValue == 1)
                    {
                        EventDispatcher.TriggerEvent(EMessageType.ShowDialog, "Tip", "New game Stars Tunnel successfully unclocked!", new DelPositive(() =>
                        {
                            UIHall.tipUI.gameObject.SetActive(false);
                        }));
                    }
                }
                else
                {
                    CoinSystem.instance.AddCoin(200);
                    CoinsEffect.instance.Play(originTrans, targetTrans, () =>
                    {
                        EventDispatcher.TriggerEvent(EMessageType.InitCoin);
                    });
                }
                break;
            case 4:
                CoinSystem.instance.AddCoin(240);
                CoinsEffect.instance.Play(originTrans, targetTrans, () =>
                {
                    EventDispatcher.TriggerEvent(EMessageType.InitCoin);
                });
                break;
            case 5:
                // A count of exactly 5 unlocks Snake, while 12, 19 and later pay 320 coins.
                if (DateInfo.Instance.signedCount <= 7)
                {
                    UIHall.tipUI.gameObject.SetActive(true);
                    CoinSystem.dicUnLockedGame[EGameId.Snake] = true;
                    EventDispatcher.TriggerEvent(EMessageType.UnLockedGame, EGameId.Snake);
                    PlayerPrefs.SetInt("GameId", (int)EGameId.Snake);
                    if (ReliveData.lanuageValue == 0)
                    {
                        EventDispatcher.TriggerEvent(EMessageType.ShowDialog, "提示", "签到成功，成功解锁游戏-贪吃蛇", new DelPositive(() =>
                        {
                            UIHall.tipUI.gameObject.SetActive(false);
                        }));
                    }
                    else if (ReliveData.lanuageValue == 1)
                    {
                        EventDispatcher.TriggerEvent(EMessageType.ShowDialog, "Tip", "New game Snake successfully unclocked!", new DelPositive(() =>
                        {
                            UIHall.tipUI.gameObject.SetActive(false);
                        }));
                    }
                }
                else
                {
                    CoinSystem.instance.AddCoin(320);
                    CoinsEffect.instance.Play(originTrans, targetTrans, () =>
                    {
                        EventDispatcher.TriggerEvent(EMessageType.InitCoin);
                    });
                }
                break;
            case 6:
                CoinSystem.instance.AddCoin(400);
                CoinsEffect.instance.Play(originTrans, targetTrans, () =>
                {
                    EventDispatcher.TriggerEvent(EMessageType.InitCoin);
                });
                break;
            // Reached only with a negative count, as in the normal path.
            default:
                UIHall.tipUI.gameObject.SetActive(false);
                break;
        }
    }
    #endregion
}
