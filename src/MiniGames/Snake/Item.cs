/*
 * Base for pooled pieces; GoType picks the pool queue that takes them back.
 */
using UnityEngine;

namespace MiniGames.Snake
{
    public abstract class Item : MonoBehaviour
    {
        public abstract void Init();
        public E_GoType GoType { get; set; }
    }
}
