/*
 * Aiming and firing state. While the mouse button is held it rotates the launcher toward the
 * pointer within a clamped angle and shows the aim line. On release it fires the shot as a
 * coroutine and blocks further input with IsOnShoot. Enter resets that flag and sets the number of
 * balls to fire. After the last ball leaves, control passes to BallMoveState.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGamesBall
{
    public class InputState : BaseState
    {
        [SerializeField]
        private Vector3 dir;
        [SerializeField]
        private GameObject launch;   //发射器
        private BaseState  runingState;
        GameObject         _goLine;
        Transform          _transLaunchPos;
        PoolMgr            objectPoolManager;

        public  float      ClampAngleA = 100;
        public  float      ClampAngleB = 260;
        private BallMoveState ballMoveState;
        private bool       isOnShoot;

        public  bool       IsOnShoot
        {
            get
            {
                return isOnShoot;
            }
            set
            {
                isOnShoot      = value;
            }
        }
        void Start()
        {
            Debug.Log("InputState:" + gameObject.name);
            objectPoolManager= GameMgrBall.Instance.ObjectPoolManager;
            ballMoveState    = GetComponent<BallMoveState>();
            _goLine          = launch.transform.Find("line").gameObject;
            _transLaunchPos  = launch.transform.Find("LaunchPos");
        }

        protected override void Update()
        {
            //状态：正常输入
            if (!IsOnShoot && Input.GetMouseButton(0))
            {
                _goLine.SetActive(true);
                // dir is the pointer position relative to the launcher with z removed. It is also
                // the launch direction OnBallShoot uses.
                dir = Camera.main.ScreenToWorldPoint(Input.mousePosition) - launch.transform.position;
                dir.z = 0;
                // Vector3.Angle gives 0 to 180 from straight up. Pointing right becomes 360 minus
                // that, so the angle runs counterclockwise. Example: down-right at 135 from up
                // gives 225, inside the 100 to 260 clamp.
                float angle = Vector3.Angle(Vector3.up, dir);
                if (dir.x > 0)
                {
                    angle = 360 - angle;
                }
                if (dir.y > 0)
                {
                    // A pointer above the launcher is flattened to y 0 for the launch direction.
                    // The angle was computed before this, and the clamp changes only the shown
                    // rotation, not dir.
                    dir.y = 0;
                }
                angle = Mathf.Clamp(angle, ClampAngleA, ClampAngleB);
                
                launch.transform.rotation = Quaternion.Euler(0, 0, angle);
            }
            //状态：松开按键 
            if (Input.GetMouseButtonUp(0) && !IsOnShoot)
            {
                _goLine.SetActive(false);
                StartCoroutine(OnBallShoot());
                IsOnShoot = true;
            }
        }
        public override void Enter()
        {
            Debug.Log("InputState.Enter");
            IsOnShoot = false;
            GameMgrBall.Instance.InitCreateBalls();
        }

        IEnumerator  OnBallShoot()
        {
            // Fires one pooled ball every 0.25 seconds until CreateBalls reaches 0. The decrement
            // comes first so the launcher counter shows the balls left. Example: 3 balls leave at
            // 0, 0.25 and 0.5 seconds, and BallMoveState takes over at 0.75.
            for (int i = 0; GameMgrBall.Instance.CreateBalls != 0; i++)
            {
                GameMgrBall.Instance.CreateBalls--;
                Ball ball = objectPoolManager.Get("Ball").GetComponent<Ball>();
                ball.SetDir(_transLaunchPos.position, dir);
                // Registered so restarts and the watchdog can pool this ball.
                GameMgrBall.Instance.AddUsingBall(ball.gameObject);
                yield return new WaitForSeconds(0.25f);
            }
            this.enabled = false;
            ballMoveState.enabled = true;
        } 
    }
}
