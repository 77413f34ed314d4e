/*
 * Floating score text: on start it shows the points and punches its scale, then rises by
 * upVelocity each frame. That rise is per frame, not scaled by frame time.
 */
using System;
using UnityEngine;

namespace ValriTec
{
    public class TextBehavior : MonoBehaviour
    {
        private void Start()
        {
            base.gameObject.GetComponent<TextMesh>().text = string.Empty + this.points;
            // Integer division first: 400 points gives 5, while 100 points gives 1, raised to the
            // minimum of 2.
            float punch = Mathf.Max(2f, (float)(this.points / 80));
            iTween.PunchScale(base.gameObject, iTween.Hash(new object[]
            {
                "x",
                punch,
                "y",
                punch,
                "z",
                punch,
                "time",
                2
            }));
        }

        private void EndText()
        {
            UnityEngine.Object.Destroy(base.gameObject);
        }

        private void Update()
        {
            base.transform.Translate(0f, this.upVelocity, 0f);
        }

        public int points;

        public float upVelocity;
    }
}
