using UnityEngine;

/// <summary>
/// 全局系统事件
/// </summary>
public class EventMgr : SeldeNex.EventNode
{
    public static EventMgr Instance { get; private set; }
    float EscTime = 0f;
    private void Awake()
    {
        // The last instance to wake takes Instance and survives scene loads.
        Instance = this;

        DontDestroyOnLoad(gameObject);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
