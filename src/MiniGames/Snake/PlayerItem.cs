/*
 * A body segment that chases the point _size below its target, each hop lerping from where it
 * began and re-aiming once it is within 1 unit.
 */
using UnityEngine;

namespace MiniGames.Snake
{
    public class PlayerItem : Item
    {
        private Transform Target;
        private Vector3 _lastTargetPos;
        private Vector3 _beginPos;
        private float _timer;
        private float _size;


        void Update()
        {
            // A null target leaves the segment idle, which is how a segment is parked when it
            // leaves the snake.
            if (Target == null)
            {
                return;
            }
            _timer += Time.deltaTime;
            if (Vector3.Distance(transform.position,_lastTargetPos)<1)
            {
                transform.position = _lastTargetPos;
                SetTarget(Target,_lastTargetPos);
            }
            else
            {
                // The factor timer*20 reaches 1 after 0.05 s, and Lerp clamps it there, so each
                // hop finishes quickly.
                transform.position = Vector3.Lerp(_beginPos,_lastTargetPos,_timer*20f);
            }
        }

        public override void Init()
        {
            
        }

        public void InitSize(float size)
        {
            _size = size;
        }

        public void SetTarget(Transform target, Vector3 pos)
        {
            Target = target;
            _beginPos = pos;
            transform.position = pos;
            if (Target != null)
            {
                _lastTargetPos = Target.transform.position + Vector3.down*_size;
            }
            _timer = 0;
        }
    }
}
