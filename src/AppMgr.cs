using UnityEngine;
using SeldeNex;
using DG.Tweening;

public class AppMgr : EventNode
{
    
    private string _innerResPath = string.Empty;
    private string _externalResPath = string.Empty;

    public string InnerResPathUrl
    {
        get { return "jar://" + this._innerResPath; }
    }

    public string ExternalResPathUrl
    {
        get { return "file://" + this._externalResPath; }
    }

    public static AppMgr Instance { get; private set; }

    private void Awake()
    {
        // The last AppMgr to awaken becomes Instance.
        Instance = this;

        this._innerResPath = Application.streamingAssetsPath;
        this._externalResPath = Application.persistentDataPath;
    }
}
