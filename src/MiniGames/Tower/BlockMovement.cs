using UnityEngine;

namespace MiniGames.Tower
{
    /// <summary>
    /// Slides the block between maxMovementLeft and maxMovementRight. direction is the side it
    /// comes from (1 right, -1 left); once shouldIncreaseSpeed is set each turn adds speedIncrement.
    /// </summary>
    public class BlockMovement : MonoBehaviour
    {
        public bool shouldMove;
        public bool shouldIncreaseSpeed;
        public float maxMovementLeft = -2.5f;
        public float maxMovementRight = 2.5f;
        public int direction = 1;
        public float speed = 2.5f;
        public float speedIncrement = 0.05f;

        void Update()
        {
            if (!shouldMove)
            {
                return;
            }
            Vector3 position = transform.position;
            position.x -= direction * speed * Time.deltaTime;
            if (position.x <= maxMovementLeft || position.x >= maxMovementRight)
            {
                position.x = Mathf.Clamp(position.x, maxMovementLeft, maxMovementRight);
                direction = position.x <= maxMovementLeft ? -1 : 1;
                if (shouldIncreaseSpeed)
                {
                    speed += speedIncrement;
                }
            }
            transform.position = position;
        }
    }
}
