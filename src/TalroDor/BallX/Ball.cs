/*
 * Moves a ball in straight steps each physics tick and raycasts ahead to decide how it bounces.
 * Hitable targets get BallHit and a sound, and pickables are passed through with a sound. Floor
 * hits are left to the trigger, which raises HitFloor so the owner can recycle the ball; any other
 * surface reflects the direction.
 */
using TalroDor.CCBAN;
using System;
using UnityEngine;
using SeldeNex;

namespace TalroDor.BallX
{
    public class Ball : MonoBehaviour
    {
        [SerializeField] private AudioSource source;
        [SerializeField] private AudioClip hitBrick;
        [SerializeField] private AudioClip hitPickable;

        public Action<Ball> HitFloor;

        /// <summary>
        /// OnFinishedUse reads and writes the same delegate as HitFloor, so assigning either one
        /// replaces the other.
        /// </summary>
        public Action<Ball> OnFinishedUse { get { return HitFloor; } set { HitFloor = value; } }

        public float Speed { get; set; }

        public Vector3 Direction { get; set; }

        /// <summary>
        /// Seconds since the last hit on a hitable or pickable object; it is reset on enable, on
        /// disable and by Reset.
        /// </summary>
        private float timer;
        private float timeToConsiderBeingStuck = 15f;

        private Vector3 baseOffsetDirection = Vector3.down * 0.1f;

        private void FixedUpdate()
        {
            transform.position += (Direction * Time.deltaTime * Speed);

            timer += Time.deltaTime;

            // The ray looks 1.2 times this tick's travel ahead and ignores physics layer 11.
            RaycastHit2D hit = Physics2D.Raycast(transform.position, Direction, Speed * Time.deltaTime * 1.2f, ~(1 << 11));

            if (!hit)
            {
                return;
            }

            if (hit.collider.CompareTag(Constants.HITABLE_TAG))
            {
                hit.collider.GetComponent<Cell>().BallHit(this);
                if (SoundMgr.Sound)
                    source.PlayOneShot(hitBrick);

                timer = 0f;
            }

            // Floor and pickable hits return before the reflection below, so the ball keeps its
            // direction through them.
            if (hit.collider.CompareTag(Constants.FLOOR_TAG))
            {
                return;
            }

            if (hit.collider.CompareTag(Constants.PICKABLE_TAG))
            {
                if (SoundMgr.Sound)
                    source.PlayOneShot(hitPickable);

                timer = 0f;

                return;
            }

            // Compute new direcion
            // Reflect + additionnal offset if under time

            Vector3 offset = Vector3.zero;
            // After 15 seconds of bouncing only off non-target surfaces, a small downward nudge is
            // added to the reflected direction so the ball breaks out of a repeating path.
            if (timer >= timeToConsiderBeingStuck)
            {
                timer = 0f;
                offset = baseOffsetDirection;
            }

            Direction = Vector3.Reflect(Direction, hit.normal) + offset;
        }

        private void OnEnable()
        {
            timer = 0f;
        }

        public void Reset()
        {
            timer = 0f;
        }

        private void OnDisable()
        {
            timer = 0f;
        }

        private void OnTriggerEnter2D( Collider2D other )
        {
            if (other.CompareTag(Constants.FLOOR_TAG))
            {
                if (HitFloor != null)
                {
                    HitFloor( this );
                }
            }
        }
    }
}
