using UnityEngine;

namespace MiniGames.Tower
{
    /// <summary>
    /// Size of a block, read from its renderer; the scale is the block's own transform scale.
    /// </summary>
    public class BlockProperties : MonoBehaviour
    {
        private Vector3 originalSize;

        void Awake()
        {
            originalSize = getSize();
        }

        private Vector3 getSize()
        {
            return GetComponentInChildren<Renderer>().bounds.size;
        }

        public Vector3 getScale()
        {
            return transform.localScale;
        }

        public void setScale(Vector3 scale)
        {
            transform.localScale = scale;
        }

        public float getWidth()
        {
            return getSize().x;
        }

        public float getHeight()
        {
            return getSize().y;
        }

        public Vector3 getOriginalSize()
        {
            return originalSize;
        }
    }
}
