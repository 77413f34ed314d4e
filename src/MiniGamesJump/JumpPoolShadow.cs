/*
 * Keeps pools of inactive shadow objects, one queue per shadow category, built once from five
 * child templates with ten copies each. Stage types map to a category through ChangeType, so
 * several cube-based stage types share the cube shadow. GetShadow hands out an activated shadow
 * and ReturnShadow takes it back reset and hidden. Init must run first, since the dictionary
 * exists only after it.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGamesJump
{
    public class JumpPoolShadow: MonoBehaviour
    {
        Transform _resShadowCube;
        Transform _resShadowCylinder;
        Transform _resShadowUmbrella;//伞
        Transform _resShadowChair;
        Transform _resShadowCup;

        /// <summary>
        /// Copies made per category at Init; GetShadow never creates extra ones, so an empty queue
        /// yields null.
        /// </summary>
        private const int numPreCreateShadow = 10;
        private  Dictionary<E_StageType, Queue<Transform>> _dicShadowPool;
        private bool _hasInit;

        public void Init()
        {
            // The flag makes repeated Init calls do nothing, so the copies are made only once.
            if (!_hasInit)
            {
                _dicShadowPool = new Dictionary<E_StageType, Queue<Transform>>(4);
                _resShadowCube = transform.Find("ShadowCube");
                _resShadowCylinder = transform.Find("ShadowCylinder");
                _resShadowUmbrella = transform.Find("ShadowUmbrella");
                _resShadowChair = transform.Find("ShadowChair");
                _resShadowCup = transform.Find("ShadowCup");

                PreCreateShadow(_resShadowCube.gameObject,E_StageType.CubeNormal);
                PreCreateShadow(_resShadowCylinder.gameObject, E_StageType.CylinderNormal);
                PreCreateShadow(_resShadowUmbrella.gameObject, E_StageType.Unbrella);
                PreCreateShadow(_resShadowChair.gameObject, E_StageType.Chair);
                PreCreateShadow(_resShadowCup.gameObject, E_StageType.Cup);
                _hasInit = true;
            }
        }

        /// <summary>
        /// 预先创建shadow
        /// </summary>
        /// <param name="goPrefab"></param>
        /// <param name="stageType"></param>
        private void PreCreateShadow(GameObject goPrefab ,E_StageType stageType)
        {
            Queue<Transform> queueShadowUnUsed = null;
            if (!_dicShadowPool.TryGetValue(stageType, out queueShadowUnUsed))
            {
                queueShadowUnUsed = new Queue<Transform>(numPreCreateShadow);
                _dicShadowPool.Add(stageType, queueShadowUnUsed);
            }
            for (int i = 0; i < numPreCreateShadow; i++)
            {
                GameObject g = GameObject.Instantiate(goPrefab);
                // Parenting with worldPositionStays false keeps the template's local transform
                // under the pool root.
                g.transform.SetParent(transform,false);
                g.SetActive(false);
                queueShadowUnUsed.Enqueue(g.transform);
            }
        }

        public Transform GetShadow(E_StageType stageType)
        {
            E_StageType shadowType = ChangeType(stageType);
            Transform transShadow = null;
            Queue<Transform> queueUnUsed = null;
            // A category with no queue, or an empty one, logs an error and returns null, so
            // callers can receive a null shadow.
            _dicShadowPool.TryGetValue(shadowType, out queueUnUsed);
            if (queueUnUsed != null && queueUnUsed.Count > 0)
            {
                transShadow = queueUnUsed.Dequeue();
                transShadow.gameObject.SetActive(true);
            }
            else
            {
                DebugUtil.Error("no shadow items,stageType = "+ shadowType.ToString());
            }
            return transShadow;
        }

        /// <summary>
        /// 类型转换
        /// </summary>
        private E_StageType ChangeType(E_StageType stageType)
        {
            // Cube, special cube, piano, robot and MoFang stages share the cube shadow, and both
            // cylinder types share the cylinder one. Chair, umbrella and cup map to themselves,
            // and any other type passes through unchanged, in which case GetShadow finds no queue.
            switch (stageType)
            {
                case E_StageType.CubeNormal:
                case E_StageType.CubeSpecial:
                case E_StageType.Piano:
                case E_StageType.Robot:
                case E_StageType.MoFang:
                    return E_StageType.CubeNormal;
                case E_StageType.CylinderNormal:
                case E_StageType.CylinderSpecial:
                    return E_StageType.CylinderNormal;
                case E_StageType.Chair:
                    return E_StageType.Chair;
                case E_StageType.Unbrella:
                    return E_StageType.Unbrella;
                case E_StageType.Cup:
                    return E_StageType.Cup;
                default:
                    return stageType;
            }
        }

        /// <summary>
        /// 归还或创建
        /// </summary>
        public void ReturnShadow(E_StageType stageType, Transform transShadow)
        {
            E_StageType shadowType = ChangeType(stageType);
            Queue<Transform> queueShadowUnUsed = null;
            // A category with no queue gets one here, so returning a shadow never fails on a
            // missing key.
            if (!_dicShadowPool.TryGetValue(shadowType, out queueShadowUnUsed))
            {
                queueShadowUnUsed = new Queue<Transform>(numPreCreateShadow);
                _dicShadowPool.Add(shadowType, queueShadowUnUsed);
            }
            // Scale goes back to one and the object is hidden, so the next GetShadow receives it
            // in its default state.
            transShadow.localScale = Vector3.one;
            transShadow.gameObject.SetActive(false);
            queueShadowUnUsed.Enqueue(transShadow);
        }

        void OnDestroy()
        {
            // Drops the pool's references when this object is destroyed.
            if (_dicShadowPool!=null)
            {
                _dicShadowPool.Clear();
            }
            _dicShadowPool = null;
        }
    }
}
