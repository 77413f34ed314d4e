/*
 * Pools stage objects in a plain class, not a component: one queue of inactive instances for each
 * of the 33 stage prefabs, plus a queue of the stages currently in the scene. Init loads every
 * prefab from Resources and makes one inactive instance per index. SpawnStage picks a random
 * prefab index different from the last one, then reuses or creates an instance, and recycles the
 * oldest stage once the scene holds nine. Recycling returns a stage to the queue for its Index and
 * its shadow to JumpPoolShadow; ClearData does this for every stage in the scene.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MiniGamesJump
{
    /// <summary>
    /// 平台池
    /// </summary>
    public class JumpPoolStage
    {
        private Transform _transStagesRoot;
        public const int STAGE_CNT = 33;
        private  Queue<StageBase>[] _dicStageUnUsed;
        private GameObject[] _stageRes;
        
        private Queue<StageBase> _queueStageInScene;//场景中的平台

        /// <summary>
        /// Index chosen by the last SpawnStage; -1 means none yet, so the first pick has no
        /// restriction.
        /// </summary>
        private int _currentStageIndex=-1;
  
        private JumpPoolShadow _poolShadow;
        private bool _hasInit;
    
        public void Init()
        {
            if (!_hasInit)
            {
                _poolShadow = GameObject.Find("StageShadowRoot").GetComponent<JumpPoolShadow>();
                _currentStageIndex = -1;
                _dicStageUnUsed = new Queue<StageBase>[STAGE_CNT];
                _stageRes = new GameObject[STAGE_CNT];
                _queueStageInScene = new Queue<StageBase>(10);
                _transStagesRoot = GameObject.Find("StageRoot").transform;
                for (int i=0;i< STAGE_CNT; i++)
                {
                    // Index i loads Jump/Stage/Stage_{i+1}, so index 0 is Stage_1 and index 32 is
                    // Stage_33.
                    GameObject stagePrefab = Resources.Load<GameObject>(string.Format("Jump/Stage/Stage_{0}",i + 1));
                    _stageRes[i] = stagePrefab;
                    StageBase tempStage = InstOneStage(i);
                    tempStage.gameObject.SetActive(false);
                    Queue<StageBase> queueUnUsed = new Queue<StageBase>(10);
                    queueUnUsed.Enqueue(tempStage);
                    _dicStageUnUsed[i] = queueUnUsed;
                }
                _hasInit = true;
            }
        }

        /// <summary>
        /// 清空数据
        /// </summary>
        public void ClearData()
        {
            while (_queueStageInScene.Count>0)
            {
                StageBase stageBase = _queueStageInScene.Dequeue();
                stageBase.gameObject.SetActive(false);
                // Each stage goes back to the queue for the prefab index that InstOneStage stored
                // on it.
                _dicStageUnUsed[stageBase.Index].Enqueue(stageBase);
                _poolShadow.ReturnShadow(stageBase.StageType, stageBase.TransShadow);
            }
        }

        /// <summary>
        /// 清除数据
        /// </summary>
        public void ClearGame()
        {
            for (int i = 0; i < _dicStageUnUsed.Length; i++)
            {
                if (_dicStageUnUsed[i]!=null)
                {
                    _dicStageUnUsed[i].Clear();
                }
            }
            _dicStageUnUsed = null;
            _stageRes = null;
            _queueStageInScene.Clear();
            _poolShadow = null;
        }

        /// <summary>
        /// 生成下一个平台
        /// </summary>
        /// <param name="fromIndex">随机起始位置</param>
        /// <param name="endIndex">结束位置</param>
        public StageBase SpawnStage(int fromIndex,int endIndex)
        {
            StageBase stageBase=null;
            // Clamping keeps the range inside 0..33, and Random.Range with ints excludes its upper
            // bound, so SpawnStage(5, 40) picks from 5 to 32. The range must contain some index
            // other than the previous pick for the loop to end.
            fromIndex = Mathf.Max(0, fromIndex);
            endIndex = Mathf.Min(endIndex, STAGE_CNT);
            int randomIndex =0;
            while ((randomIndex = UnityEngine.Random.Range(fromIndex,endIndex)) == _currentStageIndex) { }
            _currentStageIndex = randomIndex;
            Queue<StageBase> queueUnUsed = _dicStageUnUsed[randomIndex];
            if (queueUnUsed.Count > 0)
            {
                stageBase = queueUnUsed.Dequeue();
                stageBase.gameObject.SetActive(true);
            }
            else
            {
                // An empty queue means every instance of this prefab is already in the scene, so a
                // new one is created.
                stageBase = InstOneStage(randomIndex);
            }

            _queueStageInScene.Enqueue(stageBase);
            // Adding the ninth stage recycles the oldest, so the count drops from 9 back to 8
            // after each spawn.
            if (_queueStageInScene.Count >= 9)
            {
          
                StageBase tempStageBase = _queueStageInScene.Dequeue();
                tempStageBase.gameObject.SetActive(false);
                _dicStageUnUsed[tempStageBase.Index].Enqueue(tempStageBase);
                _poolShadow.ReturnShadow(tempStageBase.StageType, tempStageBase.TransShadow);
            }
            // Scale and Reset return a reused stage to its starting look.
            stageBase.transform.localScale = Vector3.one;
            stageBase.Reset();
            return stageBase;
        }


        /// <summary>
        /// 实例化平台
        /// </summary>
        private StageBase InstOneStage(int stageIndex)
        {
            GameObject goStagePre = _stageRes[stageIndex];
            GameObject goStageInst = GameObject.Instantiate(goStagePre);
            StageBase stageBase = goStageInst.GetComponent<StageBase>();
            // Index records the prefab slot, so recycling finds the right queue.
            stageBase.Index = stageIndex;
            goStageInst.transform.SetParent(_transStagesRoot,false);
            return stageBase;
        }


    }
}
