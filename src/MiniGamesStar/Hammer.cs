/*
 * Shows a hammer marker on the given star, or hides it when the star is null. The sprite is
 * mirrored for stars in columns above 4, taking the column from Point / 10000.
 */
using UnityEngine;

namespace MiniGamesStar
{
    public class Hammer : MonoBehaviour
    {
        public void Show(StarItem showStarItem)
        {
            if (showStarItem != null)
            {
                this.gameObject.transform.localPosition = showStarItem.transform.localPosition;
                // For example, Point 50003 gives column 5, which flips x to -1; 40003 gives 4 and
                // keeps 1.
                int column = showStarItem.Point / 10000;
                Vector3 localScale = this.gameObject.transform.localScale;
                if (column <= 4)
                {
                    localScale.x = 1f;
                }
                else
                {
                    localScale.x = -1f;
                }
                this.gameObject.transform.localScale = localScale;
                this.gameObject.SetActive(true);
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }
    }
}
