/*
 * Controls the central shooter. Once StartTurn switches it to normal mode, each Update fires a
 * ball along gfx.right every SpawnFrequency seconds and turns gfx and the trajectory dots toward
 * the mouse. Balls come from a pool of 50 built in Awake; a ball whose HitFloor fires is
 * deactivated and queued again, and extra balls are created when the pool is empty. Any trigger
 * not tagged pickable raises CollisionWithCell.
 */
using TalroDor.BallX;
using TalroDor.Utils;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace TalroDor.CCBAN
{
    /// <summary>
    /// Player controller
    /// </summary>
    public class Player : MonoBehaviour
    {
        // PUBLICS

        public float Speed { get; set; }

        /// <summary>
        /// Seconds between shots; GameManager lowers it on each level-up.
        /// </summary>
        public float SpawnFrequency { get; set; }

        /// <summary>
        /// Set to the grid step. Balls are scaled to a quarter of it, and each dot is multiplied by
        /// it.
        /// </summary>
        public float BallScale { get; set; }

        [SerializeField] private TextMesh level;

        [SerializeField] private Ball ballPrefab;

        [SerializeField] private Transform gfx;

        [SerializeField] private GameObject dotPrefab;

        /// <summary>
        /// The loop compares this against an int counter, so 10 gives exactly 10 dots.
        /// </summary>
        [SerializeField] private float numberOfDots = 10f;

        private List<Transform> trajectoryDots;

        public Action CollisionWithCell;

        // PRIVATES

        private Queue<Ball> _queueUnusedBall;

        private Action doAction;

        private void SetModeNormal()
        {
            doAction = DoActionNormal;
        }

        private void SetModeVoid()
        {
            doAction = DoActionVoid;
        }

        private void DoActionVoid()
        {
        }

        private void DoActionNormal()
        {
            ManageShoot();
            ManageRotation();
        }

        // INTERNALS

        float timer;

        void Awake()
        {
            // Stays void until StartTurn, so no ball fires before GameManager has set Speed and
            // SpawnFrequency.
            SetModeVoid();

            _queueUnusedBall = new Queue<Ball>(50);
            for (int i = 0; i < 50; i++)
            {
                Ball ball = InstantBall(i);
                ball.gameObject.SetActive(false);
                _queueUnusedBall.Enqueue(ball);
            }
        }

        void Update()
        {
            doAction();
        }

        private Ball InstantBall(int index)
        {
            Ball ball = Instantiate(ballPrefab);
            ball.transform.position = Vector3.zero;
            ball.gameObject.SetActive(true);
            ball.Direction = gfx.right;
            // Speed may still be unset when Awake builds the pool. GetOneBall sets position,
            // scale, direction and speed again before each use.
            ball.Speed = Speed;
            ball.gameObject.name = string.Format("ball_{0}", index);
            // Assigns rather than adds, so this replaces any handler already on the delegate.
            ball.OnFinishedUse = OnBallFinished;

            return ball;
        }

        private void OnBallFinished(Ball ball)
        {
            ball.gameObject.SetActive(false);
            // Balls created after the pool ran out are queued here too, so the pool grows to the
            // largest number ever in flight.
            _queueUnusedBall.Enqueue(ball);
        }

        private void ManageRotation()
        {
            // The mouse point itself serves as the aim vector. It equals the offset from the
            // player only while the player sits at the origin, where StartPlayer places it.
            Vector3 dir = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            var angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

            gfx.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

            // Add trajectory points
            SetTrajectoryPoints(transform.position, dir - transform.position);
        }

        private void ManageShoot()
        {
            // With SpawnFrequency at 0.25, at most four balls fire per second, and never more than
            // one per frame.
            timer += Time.deltaTime;

            if (timer < SpawnFrequency)
            {
                return;
            }

            timer = 0f;

            GetOneBall();
        }

        void GetOneBall()
        {
            Ball ball = null;
            if (_queueUnusedBall.Count > 0)
            {
                ball = _queueUnusedBall.Dequeue();
            }
            else
            {
                // Every ball made here gets the name ball_101.
                ball = InstantBall(101); // index outside the pooled range
            }

            ball.transform.position = Vector3.zero;
            // the scale radio in Ball is based on its bricks' scale
            ball.transform.localScale = BallScale * .25f * Vector3.one;
            // gfx.right follows the rotation set in ManageRotation, so balls leave toward the last
            // aimed point.
            ball.Direction = gfx.right;
            ball.Speed = Speed;
            ball.Reset();
            ball.gameObject.SetActive(true);
        }

        public void StartTurn()
        {
            SetModeNormal();
        }

        public void SetUpTrajectoryDots()
        {
            trajectoryDots = new List<Transform>();

            for (int i = 0; i < numberOfDots; i++)
            {
                GameObject dot = Instantiate(dotPrefab);
                dot.transform.localScale *= BallScale;
                dot.transform.position = Vector3.zero;
                dot.SetActive(false);

                trajectoryDots.Add(dot.transform);
                dot.transform.SetParent(transform);
            }
        }

        private void DisplayPlayer(bool isShown)
        {
            gfx.gameObject.SetActive(isShown);
        }

        private void SetTrajectoryPoints(Vector3 posStart, Vector2 direction)
        {
            // Dots are placed at 0.1, 0.2 and so on times the aim vector from posStart. With 10
            // dots and the mouse 5 units right, they land at x = 0.5 through 5.0, the last on the
            // cursor.
            float velocity = Mathf.Sqrt((direction.x * direction.x) + (direction.y * direction.y));
            float angle = Mathf.Rad2Deg * (Mathf.Atan2(direction.y, direction.x));
            float fTime = 0;

            fTime += 0.1f;

            for (int i = 0; i < trajectoryDots.Count; i++)
            {
                float dx = velocity * fTime * Mathf.Cos(angle * Mathf.Deg2Rad);
                float dy = velocity * fTime * Mathf.Sin(angle * Mathf.Deg2Rad);

                Vector3 pos = new Vector3(posStart.x + dx, posStart.y + dy, 0);

                trajectoryDots[i].position = pos;
                trajectoryDots[i].gameObject.SetActive(true);
                // Trajectory dots rotation
                trajectoryDots[i].eulerAngles = new Vector3(0, 0, angle);

                fTime += 0.1f;
            }
        }

        public void SetLevel(int level)
        {
            this.level.text = "Lv. " + level;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            // Pickables pass through the player; every other trigger counts as a collision.
            if (other.CompareTag(Constants.PICKABLE_TAG))
            {
                return;
            }

            if (CollisionWithCell != null)
            {
                CollisionWithCell();
            }
        }
    }
}
