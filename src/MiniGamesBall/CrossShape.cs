/*
 * Cross target that splits a ball. On a hit it runs the base scoring, then relaunches the hitting
 * ball along dir and a second pooled ball along dir mirrored in x, both from the hit point. The
 * cross then goes back to its pool and leaves its spawn point. The extra ball is counted with
 * AddBall and tracked with AddUsingBall.
 */
using System;
using UnityEngine;

namespace MiniGamesBall
{
    public class CrossShape : Shape
    {
        public Vector2 dir = new Vector2(2, 2);
        protected override void Awake()
        {
            base.Awake();
            this.Type     = ShapeType.Cross;
            // Crosses keep their rotation instead of getting a random tilt.
            NeedRotation  = false;
            R = 0.37f;
        }

        protected override void OnCollisionEnter2D(Collision2D collision)
        {
            base.OnCollisionEnter2D(collision);
            Debug.Log("CrossShape----OnCollisionEnter2D");
            Ball ball       = collision.transform.GetComponent<Ball>();
            Ball ballAdd    = GameMgrBall.Instance.ObjectPoolManager.Get("Ball").GetComponent<Ball>();

            // Example: with dir (2,2) the balls leave along (2,2) and (-2,2), each scaled to speed
            // 10 by SetDir.
            ball.SetDir(ball.transform.position, dir, true);
            ballAdd.SetDir(ball.transform.position, new Vector2(-dir.x,dir.y), true);
            Debug.Log("CrossShape----OnCollisionEnter2D+++++2");
            GameMgrBall.Instance.ObjectPoolManager.ReturnItem(Type.ToString(), gameObject);
            GameMgrBall.Instance.AddBall();
            GameMgrBall.Instance.AddUsingBall(ballAdd.gameObject);
            Debug.Log("CrossShape----OnCollisionEnter2D+++++3");
            _sp.RemoveShape(this);
            _sp = null;
        }


    }
}
