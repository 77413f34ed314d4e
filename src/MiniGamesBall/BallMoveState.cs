/*
 * State that is active while launched balls are in flight. On entry it raises the time scale to
 * 1.3. After five seconds it calls the GameMgrBall speed-up, and once every ball is released it
 * hands over to CreateShapeState. Exit restores normal time and hides the speed controls.
 */
using UnityEngine;

namespace MiniGamesBall
{
    public class BallMoveState : BaseState
    {
        private CreateShapeState createShapeState;
        protected override void Awake()
        {
            Debug.Log("BallMoveState:" + gameObject.name);
            createShapeState = GetComponent<CreateShapeState>();
        }

        private float TimerElapse;
        private bool HasSpedUp;

        public override void Enter()
        {
            base.Enter();
            Time.timeScale    = 1.3f;
            TimerElapse       = 0;
            HasSpedUp         = false;
        }

        protected override void Update()
        {
            if (GameMgrBall.Instance.IsReleaseAllBall)
            {
                // Both flags are set in one frame. Disabling this triggers Exit, which puts
                // timeScale back to 1, so the speed-up below must not run after it.
                createShapeState.enabled = true;
                this.enabled             = false;
                return;
            }

            // HasSpedUp makes the speed-up fire once per entry. TimerElapse sums Time.deltaTime,
            // which already includes the raised time scale.
            if(!HasSpedUp)
            {
                TimerElapse += Time.deltaTime;
                if(TimerElapse > 5)
                {
                    GameMgrBall.Instance.OnBtnSpeedUpClick();
                    HasSpedUp = true;
                }
            }
        }
        public override void Exit()
        {
            base.Exit();
            Time.timeScale = 1;
            GameMgrBall.Instance.ShowSpeedUp(false);
        }
    }
}
