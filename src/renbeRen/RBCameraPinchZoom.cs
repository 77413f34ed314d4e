/*
 * Touch and mouse camera control for the board. One finger or a held mouse button pans, two moving
 * fingers zoom, and the mouse wheel zooms when wheelZoom is set. Every pan goes through Pan, which
 * moves selectedCamera in the XY or XZ plane and clamps it to minLimit and maxLimit; BoardManager
 * sets those limits and calls Refresh to apply them at once. Zoom changes orthographicSize within
 * MINSCALE and MAXSCALE when orthoPinch is set, otherwise fieldOfView within 15 to 90. Start turns
 * off screen sleep.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace renbeRen
{
    public class RBCameraPinchZoom : MonoBehaviour
    {
        public int speed = 4;
        public float MINSCALE = 2;
        public float MAXSCALE = 5;
        /// <summary>
        /// Speed threshold in pixels per second; both fingers must move faster than this for a
        /// pinch to zoom.
        /// </summary>
        public float minPinchSpeed = 5f;
        /// <summary>
        /// Smallest per-frame change in finger separation, in pixels, that counts as a pinch.
        /// </summary>
        public float vDist = 5f;
        private Vector2 prevDist = new Vector2(0, 0);
        private Vector2 curDist = new Vector2(0, 0);
        public float panScale = 1.0f;
        public Vector3 minLimit = Vector3.zero;
        public Vector3 maxLimit = new Vector3(100, 100, 100);
        float touchDelta = 0.0f;
        float spT0;
        float spT1;

        public Camera selectedCamera;

        public PanType panMovement;

        public bool orthoPinch = false;
        public bool wheelZoom = false;

        Vector3 startDrag;
        Vector3 delta;

        private void Start()
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }

        void Update()
        {
            if (Input.touchCount >= 1)
            {
                if (Input.touchCount == 1)
                {
                    if (Input.GetTouch((0)).phase == TouchPhase.Began)
                    {
                        startDrag = Input.GetTouch((0)).position;
                    }
                }

                if (Input.touchCount == 1)
                {
                    if (Input.GetTouch((0)).phase == TouchPhase.Moved)
                    {
                        // Pan takes the finger's movement since the last frame. startDrag moves to
                        // the current position after every pan, so the deltas never build up.
                        delta = Input.GetTouch((0)).position;
                        delta = delta - startDrag;
                        Pan(delta * panScale);

                        startDrag = Input.GetTouch((0)).position;
                    }
                }

                if (Input.touchCount == 2)
                {
                    // The finger that stays down anchors the pan once the other one lifts.
                    startDrag = Input.GetTouch(Input.GetTouch((0)).phase == TouchPhase.Ended ? 1 : 0).position;
                    if (Input.GetTouch((0)).phase == TouchPhase.Moved && Input.GetTouch((1)).phase == TouchPhase.Moved)
                    {
                        curDist = Input.GetTouch((0)).position - Input.GetTouch((1)).position; //current distance between finger touches
                        prevDist = ((Input.GetTouch((0)).position - Input.GetTouch((0)).deltaPosition) - (Input.GetTouch((1)).position - Input.GetTouch((1)).deltaPosition)); //difference in previous locations using delta positions
                        // Positive when the fingers spread. For example, a separation of 200 px
                        // now and 190 px before gives +10, which passes vDist = 5 and zooms in.
                        touchDelta = curDist.magnitude - prevDist.magnitude;

                        // Each touch's speed is its movement divided by its own deltaTime, so slow
                        // drifts below minPinchSpeed do not zoom.
                        spT0 = Input.GetTouch(0).deltaPosition.magnitude / Input.GetTouch(0).deltaTime;
                        spT1 = Input.GetTouch(1).deltaPosition.magnitude / Input.GetTouch(1).deltaTime;
                        if ((touchDelta <= -vDist) && (spT0 > minPinchSpeed) && (spT1 > minPinchSpeed))
                        {
                            if (orthoPinch)
                            {
                                // Lerping by 0.3 toward size + 0.1*speed adds 0.03*speed per
                                // frame. With speed 4 that is 0.12, capped at MAXSCALE.
                                float f = Mathf.Lerp(selectedCamera.orthographicSize, selectedCamera.orthographicSize + 0.1f * speed, 0.3f);
                                f = Mathf.Min(f, MAXSCALE);
                                selectedCamera.orthographicSize = f;
                            }
                            else
                            {
                                // Perspective cameras widen by speed degrees on each pinch-in
                                // frame, kept within 15 to 90.
                                selectedCamera.fieldOfView = Mathf.Clamp(selectedCamera.fieldOfView + 1f * speed, 15, 90);
                            }
                        }
                        if ((touchDelta >= vDist) && (spT0 > minPinchSpeed) && (spT1 > minPinchSpeed))
                        {
                            if (orthoPinch)
                            {
                                float f = Mathf.Lerp(selectedCamera.orthographicSize, selectedCamera.orthographicSize - 0.1f * speed, 0.3f);
                                f = Mathf.Max(f, MINSCALE);
                                selectedCamera.orthographicSize = f;
                            }
                            else
                            {
                                selectedCamera.fieldOfView = Mathf.Clamp(selectedCamera.fieldOfView - speed, 15, 90);
                            }
                        }
                    }
                }
            }
            else
            {
                if (Input.GetMouseButtonDown(0))
                {
                    startDrag = Input.mousePosition;
                }
                // Mouse panning follows the same path as one-finger panning. startDrag is reset
                // each frame, so delta is only that frame's movement.
                if (Input.GetMouseButton(0))
                {
                    delta = Input.mousePosition - startDrag;
                    Pan(delta * panScale);

                    startDrag = Input.mousePosition;
                }

                if (wheelZoom)
                {
                    // Scrolling up lowers the size, which zooms in. A wheel-axis value of 0.1
                    // changes the size by 2 before clamping.
                    float f = selectedCamera.orthographicSize - Input.GetAxis("Mouse ScrollWheel") * 20f;
                    f = Mathf.Max(f, MINSCALE);
                    f = Mathf.Min(f, MAXSCALE);
                    selectedCamera.orthographicSize = f;
                }
            }
        }


        void Pan(Vector3 delta)
        {

            Vector3 pos = selectedCamera.transform.position;

            // Subtracting delta makes the board follow the pointer: dragging right moves the
            // camera left. In XZ mode, screen y drives world z.
            if (panMovement == PanType.XZ)
            {
                pos.x = Mathf.Max(minLimit.x, Mathf.Min(pos.x - delta.x, maxLimit.x));
                pos.z = Mathf.Max(minLimit.z, Mathf.Min(pos.z - delta.y, maxLimit.z));
            }
            if (panMovement == PanType.XY)
            {
                pos.x = Mathf.Max(minLimit.x, Mathf.Min(pos.x - delta.x, maxLimit.x));
                pos.y = Mathf.Max(minLimit.y, Mathf.Min(pos.y - delta.y, maxLimit.y));
            }

            selectedCamera.transform.position = pos;
        }

        public void Refresh()
        {
            // A zero pan leaves the position as it is except for clamping it into the current
            // limits.
            Pan(Vector3.zero);
        }

    }//RBCameraPinchZoom
}
