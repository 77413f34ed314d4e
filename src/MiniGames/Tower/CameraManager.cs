using UnityEngine;

namespace MiniGames.Tower
{
    /// <summary>
    /// Keeps the camera at its start offset above the moving block. shouldResetPosition takes it
    /// back to the start (the bottom of the tower) at downSpeed units a second and then clears.
    /// </summary>
    public class CameraManager : MonoBehaviour
    {
        public static float downSpeed = 100f;
        public static bool shouldResetPosition;
        private float upSpeed = 5f;
        private Vector3 startPosition;

        void Awake()
        {
            startPosition = transform.position;
            shouldResetPosition = false;
        }

        void LateUpdate()
        {
            if (shouldResetPosition)
            {
                transform.position = Vector3.MoveTowards(transform.position, startPosition, downSpeed * Time.deltaTime);
                shouldResetPosition = transform.position != startPosition;
                return;
            }
            GameManager gameManager = GameManager.Instance;
            if (gameManager == null || gameManager.activeBlock == null || GameManager.isGameOver)
            {
                return;
            }
            Vector3 target = startPosition + Vector3.up * gameManager.activeBlock.transform.position.y;
            transform.position = Vector3.MoveTowards(transform.position, target, upSpeed * Time.deltaTime);
        }
    }
}
