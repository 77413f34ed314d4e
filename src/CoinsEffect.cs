/*
 * Flies a burst of coin sprites from one transform to another in a timed chain. Step1 scatters the
 * coins around the start one by one, and Step2 waits for the last scatter plus one second. Step3
 * then sends every coin to the end at moveSpeed. Step4 counts the arrivals and, once all are in,
 * hands off to an optional callback and a scale pulse. A single count field is reset between
 * phases, so it serves both the scatter and the arrival tally.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CoinsEffect : MonoBehaviour {

    public static CoinsEffect instance;

    public Canvas canvas;

    public Transform coinGroup;

    private void Awake()
    {
        instance = this;
        
        // Every child present at Awake becomes a coin; children added later are not animated.
        coins = new Transform[transform.childCount];
        tweeners = new Tweener[transform.childCount];
        for (int i = 0; i < coins.Length; i++)
        {
            coins[i] = transform.GetChild(i);
        }

        Vector2 resolution = canvas.transform.GetComponent<CanvasScaler>().referenceResolution;
        // The scatter radius scales with the canvas reference width, so 1080 gives 10.8 units.
        // This replaces the field's initial 300.
        offsetFactor = resolution.x / 100f;
    }

    // Use this for initialization
    void Start () {
        Debug.Log("CoinsEddect:" + gameObject.name);

    }
	
	// Update is called once per frame
	void Update () {

        if (isPlay)
        {
            // The pulse started in Step4 has run. Scale is restored here in case it was
            // interrupted.
            if(count >= coins.Length)
            {
                coinGroup.localScale = new Vector3(1, 1, 0);
                isPlay = false;
            }
        }

    }
    private Transform _start;
    private Transform _end;
    private System.Action _callBack;
    /// <summary>
    /// 运动速度
    /// </summary>
    public float moveSpeed = 1000f;
    private Transform[] coins;
    private Tweener[] tweeners;
    private bool isPlay;
    private float offsetFactor = 300;// 设置一个飞出去的偏移值

    /// <summary>
    /// 播放
    /// </summary>
    public void Play(Transform start, Transform end, System.Action callBack = null)
    {
        // Resets the panel to its origin, which undoes the offset Step6 applied. SetAsLastSibling
        // then draws it above its siblings.
        transform.localPosition = new Vector3(0, 0, 0);
        for (int i = 0; i < coins.Length; i++)
        {
            // Parks the coins far off screen until Step1 places each one.
            coins[i].position = new Vector3(9999,9999,9999);
        }
        transform.SetAsLastSibling();

        this._start = start;
        this._end = end;
        this._callBack = callBack;

        StartCoroutine(Step1());
        
    }

    /// <summary>
    /// 计算运动时长
    /// </summary>
    private float computingTime(Vector3 start, Vector3 end, float speed)
    {
        // A coin 500 units from the end at speed 1000 takes 0.5 s, so all coins travel at the same
        // speed.
        return (start - end).magnitude / speed;
    }

    private int count;
    /// <summary>
    /// 第1步，初始化金币所在位置
    /// </summary>
    IEnumerator Step1()
    {
        count = 0;
        for (int i = 0; i < coins.Length; i++)
        {
            
            yield return new WaitForSeconds(0.05f);
            // 先设置金币位置到开始位置
            coins[i].position = _start.position;
            Vector2 offset = Random.insideUnitCircle * offsetFactor;
            Vector3 scatterPosition = _start.position + new Vector3(offset.x, offset.y, 0);
            coins[i].DOMove(scatterPosition,1).OnComplete(Step2);
        }
    }

    /// <summary>
    /// 第2步，金币从起点扩散后暂停
    /// </summary>
    void Step2()
    {
        count++;
        if(count >= coins.Length)
        {
            StartCoroutine(wait());
        }
        
    }

    
    IEnumerator wait()
    {
        yield return new WaitForSeconds(1);
        Step3();
    }
    /// <summary>
    /// 第3步，金币全部扩散后一个一个飞到目标位置
    /// </summary>
    void Step3()
    {
        // Reset so that Step4 can count the arrivals.
        count = 0;
        for (int i = 0; i < coins.Length; i++)
        {
            // Durations come from each coin's own scattered position, so nearer coins land first.
            float time = computingTime(coins[i].position, _end.position, moveSpeed);
            coins[i].DOMove(_end.position, time).OnComplete(Step4);
        }
    }

    /// <summary>
    /// 第4步，所有金币抵达后做收回动画效果
    /// 此时目标状态收缩后回到
    /// </summary>
    void Step4()
    {
        //单个金币运动结束后设置回初始位置
        for (int i = 0; i < coins.Length; i++)
        {
            // Exact equality holds once a tween has finished on the end position, so arrived coins
            // are parked off screen again.
            if (coins[i].position == _end.position)
                coins[i].position = new Vector3(9999,9999,9999);
        }

        count++;
        //所有金币运动结束后 开始最后一个反馈动画
        if(count >= coins.Length)
        {
            isPlay = true;
            //播放回调
            if (_callBack != null)
            {
                _callBack();

                // Grows to 1.5 over 0.5 s, then Step5 shrinks it back to 1 over 0.5 s, with z kept
                // at 0 as Update does.
                coinGroup.DOScale(new Vector3(1.5f,1.5f,0f),0.5f).SetEase(Ease.InOutExpo).OnComplete(Step5);
            }
        }
    }

    void Step5()
    {
        coinGroup.DOScale(new Vector3(1, 1, 0), 0.5f).OnComplete(Step6);
    }

    void Step6()
    {
        transform.localPosition = new Vector3(771, 0, 0);
    }
}
