/*
 * Keeps a brick's remaining hit count, shows it as text and tints its sprite by blending between
 * colour stops. Each ball hit lowers the count by one, and at zero the brick raises
 * OnDestroyedByBall and destroys its GameObject. The sprite is only recoloured once SetColors has
 * supplied the colours.
 */
using UnityEngine;

namespace TalroDor.BallX
{
    /// <summary>
    /// 砖块：数字是还需击打的次数，颜色按数字分段渐变；每被球击中一次减一，到 0 时消失
    /// </summary>
    public class Cell : MonoBehaviour, CCBAN.IHitableByBall
    {
        public int _count;

        [SerializeField] private SpriteRenderer sprite;
        [SerializeField] private TextMesh text;

        private Color[] colors;
        private int colorStep;

        public event CCBAN.OnDestroyedEventHandler OnDestroyedByBall;

        public void SetCount(int count)
        {
            _count = count;
            text.text = count.ToString();
            if (colors != null)
            {
                sprite.color = GetColorFromCount(count);
            }
        }

        public void SetColors(Color[] colors, int colorStep)
        {
            this.colors = colors;
            this.colorStep = colorStep;
            sprite.color = GetColorFromCount(_count);
        }

        public void BallHit(Ball ball)
        {
            // A count already at zero or below ignores further hits, so a second hit in the same
            // frame cannot raise the destroyed event again.
            if (_count <= 0)
            {
                return;
            }
            SetCount(_count - 1);
            if (_count == 0)
            {
                Destroy();
            }
        }

        protected virtual void Destroy()
        {
            if (OnDestroyedByBall != null)
            {
                OnDestroyedByBall(this);
            }
            Destroy(gameObject);
        }

        /// <summary>
        /// Example with colorStep 10, three colours and count 15: at i=0, 15 is not below 10. At
        /// i=1, 15 is below 20, so the result is colors[1] blended towards colors[2] by 0.5. A
        /// count of 20 or more gets the last colour.
        /// </summary>
        private Color GetColorFromCount(int count)
        {
            for (int i = 0; i < colors.Length - 1; i++)
            {
                if (count < (i + 1) * colorStep)
                {
                    return Color.Lerp(colors[i], colors[i + 1], (float)(count - i * colorStep) / colorStep);
                }
            }
            return colors[colors.Length - 1];
        }
    }
}
