/*
 * A pooled wall piece; Init only tags it for the wall queue.
 */
using UnityEngine;

namespace MiniGames.Snake
{
    public class Wall : Item
    {
        public override void Init()
        {
            GoType = E_GoType.Wall;
        }
    }
}
