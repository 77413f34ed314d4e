/*
 * Round target shape with radius 0.462. It adds a Spring on wake and calls the spring's
 * RestPosition when its row finishes moving.
 */
using System;
using UnityEngine;

namespace MiniGamesBall
{
    public class CircularShape : Shape
    {
        private Spring spring;
        protected override void Awake()
        {
            base.Awake();
            this.Type     = ShapeType.Circular;
            spring        = gameObject.AddComponent<Spring>();
            this.R        = 0.462f;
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
