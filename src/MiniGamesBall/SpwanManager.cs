/*
 * Drives rows of shapes upward. SpawnPoints are stacked moveDistanceY apart inside a child
 * container. Each MoveNext raises moveCount and advances every point, fills the point with Index 0
 * with random shapes, and lifts the container one step, either instantly or with a DOTween move.
 * FinishMoving then snaps the container, fires the caller's callback once and lets each point end
 * its move. ReStart and Relive reset the counters and layout, spawn three rows and make one
 * immediate step; the cell-count limits grow at fixed turn intervals.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace MiniGamesBall
{
    public class SpwanManager : MonoBehaviour
    {
        /// <summary>
        /// move dis y
        /// </summary>
        public float moveDistanceY = 1f;
        /// <summary>
        /// move cost time
        /// </summary>
        public float moveTime = 0.5f;
        /// <summary>
        /// spawn points
        /// </summary>
        public List<SpawnPoint> Spwans = new List<SpawnPoint>();
        /// <summary>
        /// Reset to the start values by InitParam and raised by UpgradeDifficulty after each move.
        /// </summary>
        [NonSerialized] public int currentMinCellCount;
        [NonSerialized] public int currentMaxCellCount;
        private int startMinCellCount = 1;
        private int startMaxCellCount = 4;
        public int Rows = 10;

        [SerializeField] private int nTurnToUpgradeMaxCellCount = 1;
        [SerializeField] private int upgradeMaxCellCount = 2;
        [SerializeField] private int nTurnToUpgradeMinCellCount = 4;
        [SerializeField] private int upgradeMinCellCount = 1;

        public float moveTimer;
        public bool isMoving;
        private Action onMoveNextFinished;
        public GameObject containerObject;
        public Vector3 startPosition;
        public Vector3 targetPos;
        public int moveCount = 0;

        void Awake()
        {
            // A child named "container" is required, because Find returns null otherwise.
            containerObject = transform.Find("container").gameObject;
            // Captured once, so every reset returns the container to its initial place.
            startPosition = containerObject.transform.position;
        }

        void Start()
        {
            InitParam();
            InitContainer();
        }

        public void ReStart()
        {
            InitParam();
            InitContainer();
            InitSpwan();

            MoveNext(null, true);
        }

        public void Relive()
        {
            InitParam();
            InitContainer();
            InitSpwan();

            MoveNext(null, true);
        }

        private void InitParam()
        {
            moveCount = 0;
            containerObject.transform.position = startPosition;
            currentMinCellCount = startMinCellCount;
            currentMaxCellCount = startMaxCellCount;
        }

        private void InitContainer()
        {
            // The list is filled from children only when it is empty, so repeated calls do not
            // duplicate points.
            if (Spwans.Count <= 0)
            {
                Spwans.AddRange(GetComponentsInChildren<SpawnPoint>());
            }

            for (int i = 0; i < Spwans.Count; i++)
            {
                SpawnPoint p = Spwans[i];
                // Point i sits i*moveDistanceY above start. With a spacing of 1, point 2 is 2
                // units up. Index follows list order.
                p.SetPosition(startPosition + new Vector3(0, i * moveDistanceY));
                p.Index = i;
            }
        }

        /// <summary>
        /// spwan shape at spawnpoints
        /// </summary>
        public void InitSpwan()
        {
            moveCount = 0;
            // Fills the points with Index 0, 1 and 2.
            for (int i = 0; i < 3; i++)
            {
                SpwanShapes(i);
            }
        }

        public void MoveNext(Action callback, bool isImmediately = false)
        {
            // Calling again before the move finishes replaces the pending callback.
            onMoveNextFinished = callback;
            moveTimer = 0;
            isMoving = true;
            moveCount++;

            // For example, with moveCount 3 and a spacing of 1 the target y is startPosition.y +
            // 3, the same value the tween below aims for.
            targetPos = new Vector3(startPosition.x, startPosition.y + moveDistanceY * moveCount, startPosition.z);
            foreach (SpawnPoint p in Spwans)
            {
                // Every point gets Rows and the position one step below start; how these are used
                // is up to SpawnPoint.
                p.MoveNext(Rows, startPosition - new Vector3(0, moveDistanceY, 0));
            }
            SpwanShapes();

            // On the immediate path FinishMoving runs synchronously, so the callback fires before
            // UpgradeDifficulty.
            if (isImmediately) { FinishMoving(); }
            else
            {
                containerObject.transform.DOMoveY(startPosition.y + moveDistanceY * moveCount, moveTime).OnComplete(FinishMoving);
            }

            UpgradeDifficulty();
        }

        /// <summary>
        /// spwan shapes on last SpawnPoint
        /// </summary>
        /// <param name="index"></param>
        public void SpwanShapes(int index = 0)
        {
            // A point with this Index must exist, because Find returns null otherwise.
            SpawnPoint spawnPoint = Spwans.Find(s =>
            {
                if (s.Index != index) return false;
                return true;
            });

            bool isHaveCross = false;
            ShapeType[] shapes = SpwanTypes(ref isHaveCross);

            spawnPoint.Spwan(shapes, this);
        }

        private ShapeType[] SpwanTypes(ref bool isHaveCross)
        {
            // The integer Range excludes its upper bound, so a row has 2 to 6 shapes.
            int count = UnityEngine.Random.Range(2, 7);
            ShapeType[] shapes = new ShapeType[count];

            // With r in 1..100 the odds are 30% Cross, 30% Circular, 20% Square and 20% Triangle.
            // After the first Cross, min becomes 31, so a row holds at most one Cross and later
            // draws split 30/70, 20/70 and 20/70 among the other three shapes.
            int min = 1;
            for (int i = 0; i < count; i++)
            {
                int r = UnityEngine.Random.Range(min, 101);

                if (r <= 30)
                {
                    shapes[i] = ShapeType.Cross;
                    isHaveCross = true;
                    min = 31;
                }
                else if (r <= 60) { shapes[i] = ShapeType.Circular; }
                else if (r <= 80) { shapes[i] = ShapeType.Square; }
                else { shapes[i] = ShapeType.Triangle; }
            }

            return shapes;
        }

        /// <summary>
        /// all cells move finished, Reset move param
        /// </summary>
        private void FinishMoving()
        {
            // Snapping to targetPos makes both the tweened and the immediate path end at exactly
            // the same place.
            containerObject.transform.position = targetPos;
            isMoving = false;
            moveTimer = 0;

            // Cleared after invoking, so the callback runs at most once per move.
            if (onMoveNextFinished != null) onMoveNextFinished();
            onMoveNextFinished = null;

            foreach (SpawnPoint p in Spwans)
            {
                p.EndMove();
            }
        }

        public void ReleaseSpawnPoint()
        {
            for (int i = 0; i < Spwans.Count; i++)
            {
                if (Spwans[i] != null)
                {
                    Spwans[i].Release();
                }
            }
        }

        /// <summary>
        /// difficulty upgrade
        /// </summary>
        private void UpgradeDifficulty()
        {
            // Both turn counts must be non-zero for the modulo. With the defaults, max grows by 2
            // on every move and min by 1 every 4th move, so after 4 moves min is 2 and max is 12.
            if (moveCount % nTurnToUpgradeMinCellCount == 0)
            {
                currentMinCellCount += upgradeMinCellCount;
            }
            if (moveCount % nTurnToUpgradeMaxCellCount == 0)
            {
                currentMaxCellCount += upgradeMaxCellCount;
            }
        }
    }
}
