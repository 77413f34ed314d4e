/*
 * Keeps the coin balance and the per-game lock table, and persists both through PlayerPrefs. Awake
 * loads the price config and a default lock table once per run. InitDataOnAwake then restores the
 * balance and rebuilds every lock flag from the stored GameId, raising an unlock or lock event per
 * game. UnLocked spends coins through SubCoin and flips the flag only in SubCoin's success
 * callback.
 */
using System.Collections.Generic;
using CfgData;
using UnityEngine.UI;
using UnityEngine;

public class CoinSystem : MonoBehaviour{

    public static Dictionary<EGameId, bool> dicUnLockedGame;

    //config
    public static Dictionary<string, Dictionary<string, string>> dicUnLockedGameCfg;

    public static  CoinSystem instance;

    Transform textCoin;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

       
        
        // The static tables are built only while null, so later Awake calls keep them; instance is
        // likewise set only by the first.
        if(dicUnLockedGameCfg == null)
        {
            dicUnLockedGameCfg = new Dictionary<string, Dictionary<string, string>>();
            dicUnLockedGameCfg = CfgReader.LoadCfgDataFromCSV("UnLockedGameCfg");
        }

        if(dicUnLockedGame == null)
        {
            dicUnLockedGame = new Dictionary<EGameId, bool>{
            {EGameId.Jump, true},
            {EGameId.Tower, true},
            {EGameId.TYT, true},
            {EGameId.Game2048, false},
            {EGameId.Knife, false},
            {EGameId.Star, false},
            {EGameId.PuzzleBall, false},
            {EGameId.Snake, false},
            {EGameId.TQWZ, false}
        };
        }

        InitDataOnAwake();
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    void InitDataOnAwake()
    {
        Debug.Log("初始化金币数");
        //金币初始化
        if (PlayerPrefs.HasKey("Coin"))
        {
            // HasKey is true here, so the 100 default is never used; a first run stores 100
            // instead.
            CoinEntity.Instance.coin = PlayerPrefs.GetInt("Coin",100);
        }
        else
        {
            CoinEntity.Instance.coin = 100;
            PlayerPrefs.SetInt("Coin", 100);
        }

        //游戏状态初始化
        int gameId = PlayerPrefs.HasKey("GameId") ? PlayerPrefs.GetInt("GameId") : 5;
        PlayerPrefs.SetInt("GameId", gameId);
        Debug.Log("初始化游戏解锁情况");
        for (int i = 0; i < dicUnLockedGame.Count;i++)
        {
            if(i <= gameId)
            {
                EventDispatcher.TriggerEvent<EGameId>(GameCore.EMessageType.UnLockedGame, (EGameId)i);
                dicUnLockedGame[(EGameId)i] = true;
            }
            else
            {
                EventDispatcher.TriggerEvent<EGameId>(GameCore.EMessageType.LockedGame, (EGameId)i);
                dicUnLockedGame[(EGameId)i] = false;
            }
        }
    }

    public void UnLocked(EGameId eGameId)
    {
        if (dicUnLockedGame.ContainsKey(eGameId))
        {
            if(dicUnLockedGame[eGameId] == false)
            {
                // The price is read with eGameId+1 as the row argument, so a game numbered 3 uses
                // 4. int.Parse throws if the cell is not a whole number.
                int price = int.Parse(CfgReader.ReadCfg("Price", (int)(eGameId+1), dicUnLockedGameCfg));
                // SubCoin runs this only when the balance covers the price, so an unaffordable
                // unlock changes nothing and raises no event.
                SubCoin(price, delegate {
                    dicUnLockedGame[eGameId] = true;
                    PlayerPrefs.SetInt("GameId", (int)eGameId);
                    EventDispatcher.TriggerEvent<EGameId>(GameCore.EMessageType.UnLockedGame, eGameId);
                });
            }
            // The hall's coin label is refreshed whether or not the purchase went through.
            if(HallUIController.Instance != null)
            {
                HallUIController.Instance.textCoin.text = string.Empty + CoinEntity.Instance.coin;
            }
        }
        else
        {
            Debug.LogError("不存在" + eGameId);
        }
    }

    public bool IfUnLocked(EGameId eGameId)
    {
        if (!dicUnLockedGame.ContainsKey(eGameId))
        {
            Debug.LogError("不存在" + eGameId);
            return false;
        }

        if (dicUnLockedGame[eGameId])
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// The value is added as given, so a negative amount lowers the balance without the floor
    /// SubCoin keeps. The callback runs before the save.
    /// </summary>
    public void AddCoin(int value, DelAddCoin delAddCoin = null)
    {
        CoinEntity.Instance.coin += value;
        if (delAddCoin != null)
        {
            delAddCoin();
        }
        PlayerPrefs.SetInt("Coin",CoinEntity.Instance.coin);
    }

    /// <summary>
    /// 消费金币
    /// </summary>
    /// <returns></returns>
    public void SubCoin(int value,DelSubCoin delSubCoin = null)
    {
        // With too few coins nothing changes and the callback is skipped; the caller gets no other
        // signal.
        if (CoinEntity.Instance.coin >= value)
        {
            CoinEntity.Instance.coin -= value;
            if (delSubCoin != null)
            {
                delSubCoin();
            }
            PlayerPrefs.SetInt("Coin", CoinEntity.Instance.coin);
        }
    }

    /// <summary>
    /// 检查是否有足够的金币解锁
    /// </summary>
    /// <returns></returns>
    public bool CheckCoin(EGameId eGameId)
    {
        int price = int.Parse(CfgReader.ReadCfg("Price",(int)eGameId+1,dicUnLockedGameCfg));

        // A balance equal to the price passes: 100 coins against a price of 100 returns true.
        if(CoinEntity.Instance.coin < price)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
}
