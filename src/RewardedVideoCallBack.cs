/*
 * On Start, AddEvents is passed to Timer.Schedule with 0.1, using the same action name as
 * RewardedVideoButton.
 */
using UnityEngine;

public class RewardedVideoCallBack : MonoBehaviour
{
    private const string ACTION_NAME = "rewarded_video";

    void Start()
    {
        Timer.Schedule(this, 0.1f, AddEvents);
    }

    void AddEvents()
    {

    }

    void OnDestroy()
    {

    }
}
