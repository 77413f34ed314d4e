/*
 * A Cell whose Destroy override first raises LevelUp with itself, then runs the base Destroy.
 */
using UnityEngine;
using System;
using TalroDor.BallX;
using TalroDor.Utils;

namespace TalroDor.CCBAN
{
	/// <summary>
	/// Level Up cell
	/// </summary>
	public class LevelUpCell : Cell
	{
        public Action< LevelUpCell > LevelUp;

		protected override void Destroy()
        {
            if (LevelUp != null)
            {
                LevelUp(this);
            }

            base.Destroy();
        }
    }
}
