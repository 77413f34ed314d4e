/*
 * A serializable pair of a score slot index and the highest amount PlayerData has kept for that
 * slot.
 */
using UnityEngine;

[System.Serializable]
public class ScoreAmount {

    public int index;

    public float amount;
}
