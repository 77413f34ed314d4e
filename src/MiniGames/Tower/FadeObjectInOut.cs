using UnityEngine;

namespace MiniGames.Tower
{
    /// <summary>
    /// Fades the object's material out over fadeTime seconds, then destroys the object.
    /// </summary>
    public class FadeObjectInOut : MonoBehaviour
    {
        public float fadeTime = 1f;
        private Material material;
        private float elapsed;

        void Start()
        {
            material = GetComponentInChildren<Renderer>().material;
        }

        void Update()
        {
            elapsed += Time.deltaTime;
            Color color = material.color;
            color.a = Mathf.Clamp01(1f - elapsed / fadeTime);
            material.color = color;
            if (elapsed >= fadeTime)
            {
                Destroy(gameObject);
            }
        }
    }
}
