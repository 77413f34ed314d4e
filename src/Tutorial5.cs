using UnityEngine;
using UnityEngine.UI;

public class Tutorial5 : MonoBehaviour
{

    // Sets the duration of all UITweeners attached to this object and its children to [2, 0.5] depending on the
    // current value of the progress bar.
    public void SetDurationToCurrentProgress()
    {

        foreach (var tweener in this.GetComponentsInChildren<UITweener>())
        {

            // Progress 0 gives 2, 0.5 gives 1.25, and 1 gives 0.5. Lerp clamps progress to [0,1].
            tweener.duration = Mathf.Lerp(2, 0.5f, UIProgressBar.current.value);

        }

    }

}
