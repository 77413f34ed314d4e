/*
 * Handles taps on the hall's game buttons. A string key maps to a game id, and the id maps to a
 * scene. An unlocked game loads at once. Otherwise the shared tip layer is shown, and
 * EventDispatcher raises either a ShowTip confirmation, when CheckCoin passes, or a ShowDialog
 * notice. Every close path hides the tip layer. Awake publishes this instance and the tip panel
 * statically.
 */
using System.Collections.Generic;
using GameCore;
using UnityEngine;

namespace MiniGamesHall
{
    /// <summary>
    /// 大厅：点击小游戏按钮，已解锁则进入游戏，未解锁则提示花金币解锁
    /// </summary>
    public class UIHall : MonoBehaviour
    {
        /// <summary>
        /// Both static fields are set in Awake, so the last UIHall to wake overwrites them.
        /// </summary>
        public static UIHall instance;
        //共用的提示层
        public static Transform tipUI;
        //金币飞向的位置
        public Transform imageCoin;
        //金币特效
        public GameObject coinEffect;
        [SerializeField] private Transform tipPanel;

        /// <summary>
        /// Keys must match the strings the buttons pass in; an unknown key makes the indexer throw
        /// KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<string, EGameId> dicGameKey = new Dictionary<string, EGameId>
        {
            { "jump", EGameId.Jump },
            { "tower", EGameId.Tower },
            { "tyt", EGameId.TYT },
            { "2048", EGameId.Game2048 },
            { "knife", EGameId.Knife },
            { "star", EGameId.Star },
            { "puzzleball", EGameId.PuzzleBall },
            { "snake", EGameId.Snake },
            { "tqwz", EGameId.TQWZ },
        };

        private static readonly Dictionary<EGameId, E_SceneType> dicGameScene = new Dictionary<EGameId, E_SceneType>
        {
            { EGameId.Jump, E_SceneType.JumpNew },
            { EGameId.Tower, E_SceneType.Tower },
            { EGameId.TYT, E_SceneType.BallTYT },
            { EGameId.Game2048, E_SceneType.Game2048 },
            { EGameId.Knife, E_SceneType.KnifeGame },
            { EGameId.Star, E_SceneType.Star },
            { EGameId.PuzzleBall, E_SceneType.PuzzleBall_Main },
            { EGameId.Snake, E_SceneType.Snake },
            { EGameId.TQWZ, E_SceneType.BallTQWZ },
        };

        void Awake()
        {
            instance = this;
            tipUI = tipPanel;
        }

        public void OnItemClick(string key)
        {
            EGameId gameId = dicGameKey[key];
            if (CoinSystem.instance.IfUnLocked(gameId))
            {
                SceneMgr.Instance.LoadSceneAsync(dicGameScene[gameId]);
                return;
            }
            tipUI.gameObject.SetActive(true);
            if (CoinSystem.instance.CheckCoin(gameId))
            {
                // The price row is the game id's numeric value plus one, so an id with value 3
                // reads row "4".
                string price = CfgData.CfgReader.ReadCfg("Price", (int)gameId + 1, CoinSystem.dicUnLockedGameCfg);
                // A lanuageValue of 0 selects Chinese text; any other value selects English.
                string content = string.Format(ReliveData.lanuageValue == 0 ? "是否花费{0}金币解锁该游戏" : "Spend {0} coins to unlock this game?", price);
                EventDispatcher.TriggerEvent<string, string, DelPositive, DelNegative>(EMessageType.ShowTip, TipTitle, content, () =>
                {
                    // Confirming unlocks the game and hides the layer but does not open the scene,
                    // so a second tap is needed to play.
                    CoinSystem.instance.UnLocked(gameId);
                    CloseTip();
                }, CloseTip);
            }
            else
            {
                EventDispatcher.TriggerEvent<string, string, DelPositive>(EMessageType.ShowDialog, TipTitle,
                    ReliveData.lanuageValue == 0 ? "金币不足" : "Coins not enough.", CloseTip);
            }
        }

        private static string TipTitle
        {
            get { return ReliveData.lanuageValue == 0 ? "提示" : "Tip"; }
        }

        private void CloseTip()
        {
            tipUI.gameObject.SetActive(false);
        }
    }
}
