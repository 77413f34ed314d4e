/*
 * Pools particle effect objects per star colour. Init fills a prefab table from
 * GameMgrStar.Instance, so that must exist first, and a second Init call would throw on the
 * duplicate keys. AddParticle takes an idle object for the colour or instantiates the prefab,
 * plays it at the position, and uses a DOTween delay to hand it back to that colour's queue one
 * second later.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace MiniGamesStar
{
	/// <summary>
	/// 粒子系统管理
	/// </summary>
	public class ParticleMgr
	{
		public static ParticleMgr Instance { get; set; }

		private Dictionary<E_StarType, Queue<GameObject>> _dicPools = new Dictionary<E_StarType, Queue<GameObject>>(5);
		private Dictionary<E_StarType, GameObject> _dicPrefab = new Dictionary<E_StarType, GameObject>(5);	
		private GameObject _particlePreb;
		public void Init () {
			Instance = this;
			// Only these five colours have prefabs; asking for another type makes the prefab
			// lookup throw.
			_dicPrefab.Add(E_StarType.Blue, GameMgrStar.Instance.ParticleBlueBlockItem);
			_dicPrefab.Add(E_StarType.Green, GameMgrStar.Instance.ParticleGreenBlockItem);
			_dicPrefab.Add(E_StarType.Purple, GameMgrStar.Instance.ParticlePurpleBlockItem);
			_dicPrefab.Add(E_StarType.Red, GameMgrStar.Instance.ParticleRedBlockItem);
			_dicPrefab.Add(E_StarType.Yellow, GameMgrStar.Instance.ParticleYellowBlockItem);
		}
		

		public void AddParticle(Vector2 pos, E_StarType type)
		{
			var obj = GetObjByType(type);
			obj.transform.position = pos;
			obj.gameObject.SetActive(true);
			obj.GetComponent<ParticleSystem>().Play();
			// The effect is expected to finish within this one-second delay, after which it is
			// hidden and pooled.
			DOTween.Sequence().AppendInterval(1f).AppendCallback(()=>ReturnObj(obj, type));
		}

		GameObject GetObjByType(E_StarType type)
		{
			Queue<GameObject> queue = null;
			// Queues are created lazily the first time a colour is requested.
			if (!_dicPools.TryGetValue(type, out queue))
			{
				 queue = new Queue<GameObject>(50);
				 _dicPools.Add(type, queue);
			}
			if (queue.Count > 0)
				return queue.Dequeue();
			return GameObject.Instantiate(_dicPrefab[type]);
		}

		void ReturnObj(GameObject obj, E_StarType type)
		{
			Queue<GameObject> queue = null;
			// Creates the queue itself if needed, so a return works even for a colour never
			// fetched.
			if (!_dicPools.TryGetValue(type, out queue))
			{
				queue = new Queue<GameObject>(50);
				_dicPools.Add(type, queue);
			}
			obj.SetActive(false);
			queue.Enqueue(obj);
		}
	}

}
