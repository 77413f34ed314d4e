/*
 * Keeps one queue of inactive instances per piece type: snake segment, block, food and wall.
 * PreLoadAsset fills them one type per frame before the game builds rows; Get hands out an
 * activated instance, growing a queue by one when it runs dry, and Return deactivates and
 * re-queues. Objects are keyed by E_GoType, so callers must return each one under the type it was
 * taken as.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MiniGames.Snake
{
    public class PoolMgr : MonoBehaviour
    {
        public static PoolMgr Instance { get; private set; }

        [SerializeField]
        private GameObject PrefabSnake;
        [SerializeField]
        private GameObject PrefabBlock;
        [SerializeField]
        private GameObject PrefabFood;
        [SerializeField]
        private GameObject PrefabWall;

        private Queue<GameObject> _queueUnusedSnake;
        private Queue<GameObject> _queueUnusedBlock;
        private Queue<GameObject> _queueUnusedFood;
        private Queue<GameObject> _queueUnusedWall;

        private void Awake()
        {
            Instance = this;
            _queueUnusedSnake = new Queue<GameObject>(100);
            _queueUnusedBlock = new Queue<GameObject>(50);
            _queueUnusedFood = new Queue<GameObject>(40);
            _queueUnusedWall = new Queue<GameObject>(40);
        }

        /// <summary>
        /// Preloads 100 segments, 100 blocks, 50 food and 50 walls, yielding between types to
        /// spread the instantiation cost across frames.
        /// </summary>
        public IEnumerator PreLoadAsset()
        {
            LoadGo<PlayerItem>(PrefabSnake, _queueUnusedSnake, 100);
            yield return null;
            LoadGo<Block>(PrefabBlock, _queueUnusedBlock, 100);
            yield return null;
            LoadGo<Food>(PrefabFood, _queueUnusedFood, 50);
            yield return null;
            LoadGo<Wall>(PrefabWall, _queueUnusedWall, 50);
            yield return null;
        }

        /// <summary>
        /// Each instance gets its T component added here and Init run once; blocks also take
        /// GameMgrSnake's color list, so GameMgrSnake.Instance must already be set.
        /// </summary>
        private void LoadGo<T>(GameObject goPrefab, Queue<GameObject> queue, int num) where T : Item
        {
            for (int i = 0; i < num; i++)
            {
                GameObject go = Instantiate(goPrefab);
                var item = go.AddComponent<T>();
                item.Init();
                if (item is Block)
                {
                    (item as Block).SetColors(GameMgrSnake.Instance.cellColors,GameMgrSnake.Instance.colorStep);
                }
                go.SetActive(false);
                queue.Enqueue(go);
            }
        }

        private GameObject GetGo<T>(GameObject goPrefab, Queue<GameObject> queue) where T : Item
        {
            // An empty queue grows by a single new instance instead of failing.
            if (queue.Count <= 0)
            {
                LoadGo<T>(goPrefab, queue, 1);
            }
            // Queues are first in, first out, so the instance returned earliest is reused first.
            var go = queue.Dequeue();
            go.SetActive(true);
            return go;
        }

        public GameObject Get(E_GoType type)
        {
            // Types with no case here, such as Empty, yield null.
            GameObject go = null;
            switch (type)
            {
                case E_GoType.Snake:
                    go = GetGo<PlayerItem>(PrefabSnake, _queueUnusedSnake);
                    break;
                case E_GoType.Block:
                    go = GetGo<Block>(PrefabBlock, _queueUnusedBlock);
                    break;
                case E_GoType.Food:
                    go = GetGo<Food>(PrefabFood, _queueUnusedFood);
                    break;
                case E_GoType.Wall:
                    go = GetGo<Wall>(PrefabWall, _queueUnusedWall);
                    break;
            }
            return go;
        }

        public void Return(E_GoType type,GameObject go)
        {
            // Types with no case here are ignored, leaving the object active and out of every
            // queue.
            switch (type)
            {
                case E_GoType.Snake:
                    ReturnItem(_queueUnusedSnake, go);
                    break;
                case E_GoType.Block:
                    ReturnItem(_queueUnusedBlock, go);
                    break;
                case E_GoType.Food:
                    ReturnItem(_queueUnusedFood, go);
                    break;
                case E_GoType.Wall:
                    ReturnItem(_queueUnusedWall, go);
                    break;
            }
        }

        private void ReturnItem(Queue<GameObject> queue, GameObject go)
        {
            go.SetActive(false);
            queue.Enqueue(go);
        }

        void OnDestroy()
        {
            // Drops the queued references and the static instance when the pool object is
            // destroyed.
            _queueUnusedSnake.Clear();
            _queueUnusedSnake = null;
            _queueUnusedBlock.Clear();
            _queueUnusedBlock = null;
            _queueUnusedFood.Clear();
            _queueUnusedFood = null;
            _queueUnusedWall.Clear();
            _queueUnusedWall = null;
            PrefabSnake = null;
            PrefabBlock = null;
            Instance = null;
        }
    }
}
