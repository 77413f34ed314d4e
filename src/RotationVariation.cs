/*
 * Inspector data holding a time from 0 to 2, a z angle from -180 to 180, and a curve.
 */
using System;
using UnityEngine;

[Serializable]
public class RotationVariation
{
	[Range(0f, 2f)]
	public float time;
	[Range(-180f, 180f)]
	public float z;
	public AnimationCurve curve;
}
