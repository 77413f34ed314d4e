/*
 * State shown after a loss. On entry it requests the popup ad and swaps the HUD for the game-over
 * panel. It saves the score as best if it beats the stored value, then shows both. Its Exit
 * enables InputState, so disabling this state is how RestartGame and Relive resume play.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace MiniGamesBall
{
    public class GameOverState : BaseState
    {
        InputState inputState;

        protected override void  Awake()
        {
            inputState    = GetComponent<InputState>();
        }

        //进入游戏结束状态
        public override void Enter()
        {
            SDKConroller.Instance.ShowPopupAdOrVideo(false);
            GameMgrBall.Instance.UIBallMgr.DisplayHUD(false);
            GameMgrBall.Instance.UIBallMgr.DisplayGameOver(true);
            int bestScore       = Utils.GetBestScore();
            if (bestScore < GameMgrBall.Instance.Score)
            {
                Utils.SetBestScore(GameMgrBall.Instance.Score);
                // The best score is read back after saving so the panel shows the stored value.
                bestScore       = Utils.GetBestScore();
            }
            GameMgrBall.Instance.UIBallMgr.SetGameOverScore(GameMgrBall.Instance.Score, bestScore);
        }

        //退出游戏结束状态
        public override void Exit()
        {
            base.Exit();
            inputState.enabled      = true;
        }
    }
}
