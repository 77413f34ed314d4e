using UnityEngine;

namespace MiniGames.Tower
{
    /// <summary>
    /// The cut piece falls under gravity; FadeObjectInOut removes it.
    /// </summary>
    public class BrokenBlockMovement : MonoBehaviour
    {
        private float fallSpeed;

        void Awake()
        {
            GetComponent<BlockMovement>().shouldMove = false;
        }

        void Update()
        {
            fallSpeed += 9.81f * Time.deltaTime;
            transform.position += Vector3.down * fallSpeed * Time.deltaTime;
        }
    }
}
