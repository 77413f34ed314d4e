/*
 * One colour button in the picker: it holds a sprite and the star type it stands for, and it
 * hit-tests touches with a 72×72 square centred on its world position.
 */
using UnityEngine;

namespace MiniGamesStar
{
    public class ItemChangeColor : MonoBehaviour
    {
        public bool IsResetBtn { get; set; }

        public E_StarType StarType { get; private set; }

        public void Init()
        {
            this._sprite = base.GetComponent<SpriteRenderer>();
            this._rect = new Rect(0f, 0f, 72f, 72f);
        }

        public void SetSprite(Sprite sprite, E_StarType starType)
        {
            this._sprite.sprite = sprite;
            this.StarType = starType;
        }

        public bool IsTouchOn(Vector3 position)
        {
            // The rect is moved to the current position on every call, so the test stays correct
            // if the panel has moved. Only the point's x and y are compared.
            this._rect.x = base.transform.position.x - 36f;
            this._rect.y = base.transform.position.y - 36f;
            return this._rect.Contains(position);
        }

        private SpriteRenderer _sprite;

        private Rect _rect;
    }
}
