/*
 * Shows floating score numbers from a pool of TextMesh labels built from GameMgrStar's prefab.
 * ShowScoreLb makes a label rise and fade in then out in place; AddScoreLb flies each label to
 * MatchMgr.FlyScoreEndPoint, with each call 0.1 s later than the last, and plays the pop sound
 * when that flight starts. Reset must run before a batch of AddScoreLb calls to restart that delay
 * and the sorting order. Labels go back to the pool when their tween finishes.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using SeldeNex;

namespace MiniGamesStar
{
	/// <summary>
	/// 分数值管理
	/// </summary>
	public class ScoreMgr
	{
		public static ScoreMgr Instance { get; set; }
		private Queue<TextMesh> _pools = new Queue<TextMesh>(40);
		private GameObject _scoreLb;

		private Vector2 _endPoint;
		private int _sortLayerIndex;

		public void Init()
		{
			Instance = this;
			_scoreLb = GameMgrStar.Instance.ScorePreb;
			// The fly-to point is read once here, so later changes to it are not seen.
			_endPoint = (Vector2)MatchMgr.FlyScoreEndPoint;

		}
		public void Reset()
		{
			timeOffset = 0f;
			// Draw order restarts at 12 and GetText increments it per label, so newer labels draw
			// above older ones.
			_sortLayerIndex = 12;
		}

		public void ResetVal()
		{
			if (_pools != null)
			{
				_pools.Clear();
				_pools = null;
			}
			_scoreLb = null;
		}

		private TextMesh GetText(int score, Vector2 pos)
		{	
			TextMesh tm = null;
			if (_pools.Count > 0)
			{
				tm = _pools.Dequeue();
				tm.transform.position = pos;
			}
			else
			{
				tm = GameObject.Instantiate(_scoreLb, pos, Quaternion.identity).GetComponent<TextMesh>();
			}
			// Reused labels may have ended faded, so full alpha and unit scale are restored each
			// time.
			var colorTemp = tm.color;
			colorTemp.a = 1;
			tm.color = colorTemp;
			tm.transform.localScale = Vector3.one;
			tm.text = score.ToString();
			tm.GetComponent<MeshRenderer>().sortingOrder = _sortLayerIndex++;
			tm.gameObject.SetActive(true);
			return tm;
		}
		public void ShowScoreLb(int score, Vector2 pos)
		{
			var tm = GetText(score, pos);
			tm.transform.localScale = Vector3.one * 2;
			var colorTemp = tm.color;
			colorTemp.a = 0;
			tm.color = colorTemp;
			// The label moves 216 world units up over the first second.
			var endV = tm.transform.position.y + 216;
			// Moving and the 0-to-1 alpha tween start at once; the alpha runs two yoyo loops of
			// one second, fading in then out. Scaling starts after 0.3 s, and the pool callback
			// runs at about 2 s, when the fade ends.
			DOTween.Sequence().AppendInterval(0.3f)
					   .Append(tm.transform.DOScale(1.3f, 1))
					   .Insert(0, tm.transform.DOMoveY(endV, 1))
					   .Insert(0, DOTween.ToAlpha(() => colorTemp, (color) => { tm.color = color; }, 1, 1).SetLoops(2, LoopType.Yoyo))
					   .AppendCallback(() =>
				       {
					       tm.gameObject.SetActive(false);
					       _pools.Enqueue(tm);
				       });

		}

		float timeOffset;
		public float AddScoreLb(int score, Vector2 pos)
		{
			var tm = GetText(score, pos);
			// The delay grows per call until Reset: the first call waits 0.1 s, the third 0.3 s.
			timeOffset += 0.1f;
			// The scale tween is inserted at 0, so shrinking starts at once while the move waits
			// for the delay.
			DOTween.Sequence().AppendInterval(timeOffset).Append(tm.transform.DOMove(_endPoint, 1))
				   .Insert(0, tm.transform.DOScale(0.65f, 1))
				   .AppendCallback(() =>
				   {
					   tm.gameObject.SetActive(false);
					   _pools.Enqueue(tm);
				   });

			DOTween.Sequence().AppendInterval(timeOffset).AppendCallback(()=> {
				SoundMgr.PlaySoundByID(SoundDefine.Star_PopStar);
			});



			// Tells the caller when this label lands: 1.1 s for the first call, 1.3 s for the
			// third.
			return timeOffset + 1;
		}

		
	}

}
