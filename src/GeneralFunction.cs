/*
 * Keeps the top-right apple counter label in step with the game. On Awake it caches the label,
 * shows GameManager.Apple and subscribes to Knife_SetAppleCnt. Each such event carries an
 * ObscuredInt count, which HandlerEvent casts and writes to the label. OnDestroy unsubscribes.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using SeldeNex;

/// <summary>
/// 关于游戏的一些功能
/// </summary>
public class GeneralFunction : MonoBehaviour,IEventListener
{
    public static GeneralFunction instance;

    /// <summary>
    /// 标识
    /// </summary>
    private Text appleLbl;
	
    /// <summary>
    /// 提示弹窗
    /// </summary>
    public Transform tipUI;
	public int EventPriority => 101;
	
	#region 游戏方法
    #region 生命周期方法
    private void Awake()
    {
        instance = this;
        appleLbl = transform.Find("TopRightCorner/Text").GetComponent<Text>();
        appleLbl.text = GameManager.Apple.ToString();
		
		EventMgr.Instance.AddEventListener(EventDefine.Knife_SetAppleCnt,this);

		if (tipUI != null)
			tipUI.gameObject.SetActive(false);
    }

	private void OnDestroy()
	{
		// The event manager may already be destroyed during teardown, so it is checked before
		// unsubscribing.
		if (EventMgr.Instance!=null)
		{
			EventMgr.Instance.RemoveEventListener(EventDefine.Knife_SetAppleCnt,this);
		}
	}
    #endregion
	
    #region 游戏
    /// <summary>
    /// 设置苹果数量
    /// </summary>
    /// <param name="cnt"></param>
    private void SetAppleCnt(int cnt)
    {
        appleLbl.text = cnt.ToString();
    }
    #endregion
    #endregion
    public bool HandlerEvent(EventDefine id, object param1 = null, object param2 = null)
    {
	    if (id==EventDefine.Knife_SetAppleCnt)
	    {
		    // param1 must box an ObscuredInt; unboxing a boxed plain int to this struct throws
		    // InvalidCastException.
		    ObscuredInt cnt = (ObscuredInt) param1;
		    
		    SetAppleCnt(cnt);
	    }
	    
	    return true;
	    
    }
}
