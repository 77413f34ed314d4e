/*
 * A triangle Shape that adds its own Spring on Awake, sets its type and radius R, and re-anchors
 * the spring after each row move.
 */
using UnityEngine;

namespace MiniGamesBall
{
    public class TriangleShape : Shape
    {
        Spring spring;
        protected override void Awake()
        {
            base.Awake();

            Type = ShapeType.Triangle;
            spring = gameObject.AddComponent<Spring>();

            R = 0.5f;
        }

        public override void EndMove()
        {
            if(spring != null)
            {
                spring.RestPosition();
            }
        }
    }
}
