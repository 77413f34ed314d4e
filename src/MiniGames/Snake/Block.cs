/*
 * A pooled obstacle that shows a non-negative count as text and tints its square by that count,
 * blending across a shared color list in bands of colorStep.
 */
using UnityEngine;

namespace MiniGames.Snake
{
    public class Block : Item
    {
        private SpriteRenderer _spRender;
        private TextMesh _labelNum;
        private int _num = 0;
        public Color Color
        {
            get { return _spRender.color; }
            set { _spRender.color = value; }
        }
        public int Num
        {
            get { return _num; }
            set
            {
                // Negative values clamp to 0; each set refreshes both the label and the tint, so
                // SetColors must have run before Num is first assigned.
                _num = Mathf.Max(0, value);
                _labelNum.text = _num.ToString();
                Color = GetColorFromCount(_num);
            }
        }

        public override void Init()
        {
            _spRender = transform.Find("Square").GetComponent<SpriteRenderer>();
            _labelNum = transform.Find("Count").GetComponent<TextMesh>();
            GoType = E_GoType.Block;
        }

        private Color[] colors;
        private int colorStep;
        public void SetColors(Color[] colors, int colorStep)
        {
            this.colors = colors;
            this.colorStep = colorStep;
        }

        /// <summary>
        /// Band i covers counts from i*colorStep up to (i+1)*colorStep and blends colors[i] toward
        /// colors[i+1]; with step 10 and three colors, 15 lands halfway from colors[1] to
        /// colors[2], and 20 or more gets the last color.
        /// </summary>
        private Color GetColorFromCount(int count)
        {
            for (int i = 0; i < (colors.Length - 1); i++)
            {
                int limit = (i + 1) * colorStep;
                if (count < limit)
                {
                    return Color.Lerp(colors[i], colors[i + 1], (float) (count - i * colorStep) /colorStep);
                }
            }
            return colors[colors.Length - 1];
        }
    }
}
