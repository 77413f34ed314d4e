/*
 * Start-up state that builds the object pools across several frames, lays out the first row of
 * shapes and hands over to GuideState. A yield follows each CreatePool call so the instantiation
 * cost is spread over frames. The pools must exist before InitSpwan and MoveNext take shapes from
 * them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGamesBall
{
    public class InitState : BaseState
    {
        PoolMgr         objectPoolManager;
        GuideState      guideState;
        SpwanManager    spwanManager;
        protected override void Awake()
        {
            guideState      = GetComponent<GuideState>();
        }
        /// <summary>
        /// Start runs as a coroutine after every Awake in the scene, including the one in
        /// GameMgrBall that sets Instance.
        /// </summary>
        IEnumerator   Start()
        {
            objectPoolManager   = GameMgrBall.Instance.ObjectPoolManager;
            spwanManager        = GameMgrBall.Instance.SpwanManager;
            // Shape pools are keyed by the ShapeType name, which Shape and SpawnPoint use when
            // getting and returning. Ten objects are made now; the second number is only the
            // queue's starting capacity.
            objectPoolManager.CreatePool(ShapeType.Circular.ToString(),
                                         10, 20,
                                         Resources.Load<GameObject>("Ball/Circular"),
                                         objectPoolManager.transform);
            yield return null;
            objectPoolManager.CreatePool(ShapeType.Cross.ToString(),
                                         10, 15,
                                         Resources.Load<GameObject>("Ball/Cross"),
                                         objectPoolManager.transform);
            yield return null;
            objectPoolManager.CreatePool(ShapeType.Square.ToString(),
                                         10, 20,
                                         Resources.Load<GameObject>("Ball/Square"),
                                         objectPoolManager.transform);
            yield return null;
            objectPoolManager.CreatePool(ShapeType.Triangle.ToString(),
                                         10, 20,
                                         Resources.Load<GameObject>("Ball/Triangle"),
                                         objectPoolManager.transform);
            yield return null;

            // The ball pool starts at 30 because one shot can put many balls in flight. The key
            // "Ball" must match the one used by Ball, InputState, CrossShape and GameMgrBall.
            objectPoolManager.CreatePool("Ball",
                                         30, 100,
                                         Resources.Load<GameObject>("Ball/Ball_1"),
                                         objectPoolManager.transform);
            yield return null;
            spwanManager.InitSpwan();
            spwanManager.MoveNext(null, true);
            // GuideState.Enter shows the guide; disabling this state afterwards only runs its own
            // Exit.
            guideState.enabled = true;
            this.enabled = false;
        }
    }
}
