/*
 * Menu panel that finds five child buttons by name in Awake and wires their clicks. Four buttons
 * pass a game key to the shared UIHall instance, and the fifth only hides this panel.
 */
using MiniGamesHall;
using UnityEngine;
using UnityEngine.UI;

public class MainUI : MonoBehaviour
{
    //UI
    private Button buttonJump;
    private Button buttonSnake;
    private Button buttonGame2048;
    private Button buttonTower;
    private Button buttonMore;

    // Use this for initialization
    void Awake()
    {
        InitUIOnAwake();
        InitDataOnAwake();
        // Listeners come after InitUIOnAwake because they use the button fields it fills.
        InitListenerOnAwake();
    }

    //建立界面对象
    private void InitUIOnAwake()
    {
        // Children are found by exact name under this object, so renaming one in the scene breaks
        // this lookup.
        buttonJump = base.transform.Find("ButtonJump").GetComponent<Button>();
        buttonSnake = base.transform.Find("ButtonSnake").GetComponent<Button>();
        buttonGame2048 = base.transform.Find("ButtonGame2048").GetComponent<Button>();
        buttonTower = base.transform.Find("ButtonTower").GetComponent<Button>();
        buttonMore = base.transform.Find("ButtonMore").GetComponent<Button>();
    }

    //初始化数据
    private void InitDataOnAwake()
    {

    }

    //初始化监听器
    private void InitListenerOnAwake()
    {
        buttonJump.onClick.AddListener(ButtonJump_OnClick);
        buttonSnake.onClick.AddListener(ButtonSnake_OnClick);
        buttonGame2048.onClick.AddListener(ButtonGame2048_OnClick);
        buttonTower.onClick.AddListener(ButtonTower_OnClick);
        buttonMore.onClick.AddListener(ButtonMore_OnClick);
    }

    private void ButtonJump_OnClick()
    {
        // The string key tells UIHall which game was picked; the other handlers send "snake",
        // "2048" and "tower".
        UIHall.instance.OnItemClick("jump");
    }

    private void ButtonSnake_OnClick()
    {
        UIHall.instance.OnItemClick("snake");
    }

    private void ButtonGame2048_OnClick()
    {
        UIHall.instance.OnItemClick("2048");
    }

    private void ButtonTower_OnClick()
    {
        UIHall.instance.OnItemClick("tower");
    }

    private void ButtonMore_OnClick()
    {
        // Hides this panel only; nothing is sent to UIHall.
        this.gameObject.SetActive(false);
    }
}
