/*
 * Sizes the orthographic camera so the view is always 720 units wide. For example, 1080×1920 gives
 * a height of 1280 and a size of 640. It then pins the star root to the bottom-left and sets the
 * score fly target. Aspects under 1.45 drop the 100-unit bottom margin.
 */
using UnityEngine;

namespace MiniGamesStar
{
    public class GameCamera : MonoBehaviour
    {
        private void Awake()
        {
            Camera camera = base.GetComponent<Camera>();
            float viewHeight = 720f * ((float)Screen.height * 1f / (float)Screen.width);
            camera.orthographicSize = viewHeight * 0.5f;
            if ((float)Screen.height * 1f / (float)Screen.width < 1.45f)
            {
                this.HeightBetweenBottom = 0f;
            }
            this.TransStarRoot.localPosition = new Vector3(-360f, -camera.orthographicSize + this.HeightBetweenBottom, 0f);
            // At size 640 this gives 640 − 145 = 495 above centre. The offset scales with the view
            // height.
            MatchMgr.FlyScoreEndPoint = Vector3.up * (camera.orthographicSize - camera.orthographicSize * 145f / 640f);
        }

        public Transform TransStarRoot;

        private float HeightBetweenBottom = 100f;
    }
}
