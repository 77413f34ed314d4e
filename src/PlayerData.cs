using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PlayerData
{
    public List<ScoreAmount> scores;

    public PlayerData()
    {
        scores = new List<ScoreAmount>();
    }

    /// <summary>
    /// Keeps the best score per index; a lower amount never replaces a higher one.
    /// </summary>
    public void AddScore(int index,float amount)
    {
        if(scores.Count > index)
        {
            if (scores[index].amount < amount)
            {
                scores[index].amount = amount;
            }
        }
        else
        {
            ScoreAmount scoreAmount = new ScoreAmount();
            scoreAmount.index = index;
            scoreAmount.amount = amount;
            // Indices skipped so far get an empty score, so each score stays at its own index.
            while (scores.Count < index)
                scores.Add(new ScoreAmount { index = scores.Count });
            scores.Insert(index, scoreAmount);
        }
    }
}
