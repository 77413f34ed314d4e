/*
 * Attaches a Spring to its object on wake and adds one point to the game score on every 2D
 * collision it receives.
 */
using UnityEngine;
namespace MiniGamesBall
{
    public class AddScore : MonoBehaviour
    {
        void Awake()
        {
            gameObject.AddComponent<Spring>();
        }

        protected virtual void OnCollisionEnter2D(Collision2D collision)
        {
            GameMgrBall.Instance.AddScore();
        }
    }
}
