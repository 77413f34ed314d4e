/*
 * Shows or hides a panel by toggling each of its direct children while the panel object itself
 * stays active; deeper descendants follow their parent's active state.
 */
using UnityEngine;

namespace ValriTec
{
    /// <summary>
    /// 面板的显示与隐藏：面板本身保持激活（GameObject.Find 能找到它），显示或隐藏的是它的内容
    /// </summary>
    public class UIScreenDisplay : MonoBehaviour
    {
        public void Show()
        {
            SetContentActive(true);
        }

        public void Hide()
        {
            SetContentActive(false);
        }

        void SetContentActive(bool active)
        {
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(active);
            }
        }
    }
}
