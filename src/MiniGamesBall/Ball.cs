/*
 * Drives one pooled ball through a shot. SetDir launches it under gravity at speed 10. Its first
 * contact with an object whose name starts with "buttom" recolours it and sends it sideways.
 * Entering a trigger whose name ends in L or R sends it straight up. Any other trigger stops the
 * ball and hands it back to the pool and to GameMgrBall.ReleaseBall. The _isBack flag limits the
 * floor handling to once per launch.
 */
using UnityEngine;

namespace MiniGamesBall
{
    public class Ball : MonoBehaviour
    {
        private Rigidbody2D rg;
        private SpriteRenderer spriteRenderer;
        private bool _isBack;
        private float _ballFireSpeed = 5;

        private float _ballCrossSpeed = 5;

        private Color _changeColor = new Color32(253, 226, 74, 255);
        private void Awake()
        {
        }

        private void Start()
        {
            rg = GetComponent<Rigidbody2D>();
            spriteRenderer = GetComponent<SpriteRenderer>();

            _ballFireSpeed = 10f;
            _ballCrossSpeed = 10f;
        }

        /// <summary>
        /// GetComponent runs again here because a ball just taken from the pool can be launched
        /// before its Start has run. Clearing _isBack lets the next floor contact be handled.
        /// Example: dir (3,4) normalizes to (0.6,0.8) and gives a velocity of (6,8).
        /// </summary>
        public void SetDir(Vector3 position, Vector2 dir, bool isCross = false)
        {
            _isBack = false;
            rg = GetComponent<Rigidbody2D>();
            rg.simulated = true;
            transform.position = position;
            rg.gravityScale = 1;
            rg.velocity = dir.normalized * 10f;

            mLastCheckTime = Time.time;
            mLastCheckPos  = transform.position;
        }

        private float  mLastCheckTime;
        private Vector3 mLastCheckPos;

        private void OnCollisionEnter2D(Collision2D collision)
        {
            if (!_isBack && collision.gameObject.name.StartsWith("buttom"))
            {
                OnButtom();
            }
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            Debug.Log("OnTriggerEnter2D=======");
            if (collision.name.EndsWith("L") || collision.name.EndsWith("R"))
            {
                OnButtomToUp();
                return;
            }
            Debug.Log("回收小球");
            // Velocity and gravity are cleared before pooling so the next SetDir starts from rest.
            // ReleaseBall then counts this ball as finished for the turn.
            rg.velocity = Vector2.zero;
            rg.gravityScale = 0;
            GameMgrBall.Instance.ObjectPoolManager.ReturnItem("Ball", this.gameObject);
            GameMgrBall.Instance.ReleaseBall(this.gameObject);

        }

        private void OnEnable()
        {
            if (spriteRenderer == null)
            {
                spriteRenderer = GetComponent<SpriteRenderer>();
            }
            // Removes the tint set by OnButtom each time the pool reactivates the ball.
            spriteRenderer.color = Color.white;
        }

        private void OnButtom()
        {
            Debug.Log("OnButtom=======");
            spriteRenderer.color = _changeColor;
            // A ball left of x = 0 rolls left at speed 4; any other ball rolls right.
            if (transform.position.x < 0)
            {
                rg.velocity = new Vector2(-4, 0);
            }
            else
            {
                rg.velocity = new Vector2(4, 0);
            }

            _isBack = true;
        }

        private void OnButtomToUp()
        {
            Debug.Log("OnButtomToUp=======");
            // Gravity is zeroed so the upward speed of 20 is kept until the next trigger.
            rg.gravityScale = 0;
            rg.velocity = new Vector2(0, 20);
            _isBack     = true;
        }

        private void FixedUpdate()
        {
        }
    }
}
