/*
 * Each time the button is enabled, AddEvents is passed to Timer.Schedule with 0.1. A click only
 * logs an error saying the Admob plugin is needed.
 */
using UnityEngine;

public class RewardedVideoButton : MonoBehaviour
{
    private const string ACTION_NAME = "rewarded_video";

    void OnEnable()
    {
        Timer.Schedule(this, 0.1f, AddEvents);
    }

    void AddEvents()
    {

    }

    public void OnClick()
    {
        Debug.LogError("You need to install Admob plugin to use this feature");
    }

    void OnDisable()
    {

    }
}
