/*
 * Colour-picker panel for a selected star: it builds five child buttons once, shows it above the
 * chosen star with four choices that exclude that star's current type, and maps touches back to a
 * type code. Init must run before Show or IsTouchOnItem, since both index into the item array it
 * fills.
 */
using UnityEngine;

namespace MiniGamesStar
{
    public class ChangeColor : MonoBehaviour
    {
        private ItemChangeColor[] _item;

        private Transform _transArrow;

        public void Init()
        {
            // Children must be named Item1 to Item5; Find returns null and the chain throws if one
            // is absent. The fifth child is flagged as the reset button rather than a colour
            // choice.
            this._item = new ItemChangeColor[5];
            for (int i = 0; i < 5; i++)
            {
                ItemChangeColor itemChangeColor = this.transform.Find(string.Format("Item{0}", i + 1)).gameObject.AddComponent<ItemChangeColor>();
                itemChangeColor.Init();
                if (i == 4)
                {
                    itemChangeColor.IsResetBtn = true;
                }
                this._item[i] = itemChangeColor;
            }
            this._transArrow = this.transform.Find("Arrow").transform;
        }

        public void Show(StarItem showStarItem)
        {
            if (showStarItem != null)
            {
                // The four slots take the types 0 to 4 in order, skipping the star's own type. For
                // example, with ownType 2 the loop yields 0, 1, 3, 4, because slotType jumps ahead
                // by one when i reaches 2. With ownType 4 or higher the slots get 0 to 3.
                int ownType = (int)showStarItem.ItemType;
                int slotType = 0;
                for (int i = 0; i < 4; i++)
                {
                    if (i == ownType)
                    {
                        slotType = i + 1;
                    }
                    this._item[i].SetSprite(ModuleStar.Instance.ListSpriteDefault[slotType], (E_StarType)slotType);
                    slotType++;
                }
                // The panel sits 36 units above the star, with x clamped to 215–505, and the arrow
                // shifts by the clamped distance so it still points at the star. For example, a
                // star at x 100 puts the panel at 215 and the arrow at -115.
                Vector3 panelPos = showStarItem.transform.localPosition + Vector3.up * 36f;
                Vector3 arrowPos = this._transArrow.localPosition;
                if (panelPos.x < 215f)
                {
                    panelPos.x = 215f;
                    arrowPos.x = showStarItem.transform.localPosition.x - panelPos.x;
                }
                else if (panelPos.x > 505f)
                {
                    panelPos.x = 505f;
                    arrowPos.x = showStarItem.transform.localPosition.x - panelPos.x;
                }
                else
                {
                    arrowPos.x = 0f;
                }
                this.gameObject.transform.localPosition = panelPos;
                this._transArrow.localPosition = arrowPos;
                this.gameObject.SetActive(true);
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }

        public int IsTouchOnItem(Vector3 position)
        {
            // Returns 10 for the reset button, the shown star type for the other four, and -1 when
            // no button contains the point.
            for (int i = 0; i < 5; i++)
            {
                if (this._item[i].IsTouchOn(position))
                {
                    if (i == 4)
                    {
                        return 10;
                    }
                    return (int)this._item[i].StarType;
                }
            }
            return -1;
        }
    }

}
