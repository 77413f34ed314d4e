/*
 * Waits three seconds after the scene starts, then asynchronously loads the Hall scene through
 * SceneMgr.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GotoHall : MonoBehaviour
{
	private void Start()
	{
		StartCoroutine(ChangeScene(3f));
	}

	public IEnumerator ChangeScene(float delay)
	{
		yield return new WaitForSeconds(delay);
		SceneMgr.Instance.LoadSceneAsync(E_SceneType.Hall, true);
	}
}
