/*
 * Spins its object at a fixed random rate. Each axis gets its own rate between 0 and 45 degrees
 * per second, chosen once at start.
 */
using UnityEngine;

namespace renbeRen
{
    public class RotateRandom : MonoBehaviour
    {
        Vector3 rot;

        void Start()
        {
            rot = new Vector3(Random.value * 45, Random.value * 45, Random.value * 45);
        }

        void Update()
        {
            transform.Rotate(rot * Time.deltaTime);
        }
    }
}
