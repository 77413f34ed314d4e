/*
 * Advances the shape rows after a turn. On entry it asks SpwanManager.MoveNext to step and passes
 * CheckGameOver as the callback. The callback then enables GameOverState if a non-cross shape
 * reached the line, or InputState otherwise. Each switch disables this state before enabling the
 * next one.
 */
using UnityEngine;

namespace MiniGamesBall
{
    public class CreateShapeState : BaseState
    {
        private InputState       inputState;
        private GameOverState    gameOverState;
        protected override void  Awake()
        {
            inputState    = GetComponent<InputState>();
            gameOverState = GetComponent<GameOverState>();
        }

        public override void Enter()
        {
            GameMgrBall.Instance.SpwanManager.MoveNext(CheckGameOver, false);
        }

        private void  CheckGameOver()
        {
            if (GameMgrBall.Instance.CheckGameOver())
            {
                SwitchToGameOverState();
            }
            else
            {
                SwitchToInputState();
            }
        }

        //切换游戏结束状态
        private void  SwitchToGameOverState()
        {
            this.enabled                = false;
            gameOverState.enabled       = true;
            Debug.Log("游戏结束");

            // On game over the banner and an interstitial are requested too.
            SDKManager.Instance.ShowBanner("0");
            SDKManager.Instance.ShowInters();
        }

        //切换输入状态
        private void  SwitchToInputState()
        {
            this.enabled      = false;
            inputState.enabled= true;
        }
    }
}
