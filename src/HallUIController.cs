/*
 * Drives the hall screen. It shows the coin count and dims or lights each game's button as lock
 * and unlock events arrive. Awake runs in a fixed order: it sets the static Instance, finds the
 * store button, maps every EGameId to its button, registers the event listeners, and only then
 * adds a CoinSystem component. OnDestroy removes the same three listeners. The coin text is
 * refreshed whenever the object is enabled and whenever an InitCoin event is raised.
 */
using GameCore;
using UnityEngine;
using UnityEngine.UI;

public class HallUIController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it holds the most recently awakened controller.
    /// </summary>
    public static HallUIController Instance;

    public Text textCoin;

    private Button buttonStore;

    private System.Collections.Generic.Dictionary<EGameId, Button> dicGameButton;

    private void Awake()
    {
        Instance = this;
        InitUIOnAwake();
        InitDataOnAwake();
        InitListenerOnAwake();
        gameObject.AddComponent<CoinSystem>();
    }

    private void InitDataOnAwake()
    {
        // Every path is resolved under this object's transform. If a child is missing, Find
        // returns null and the GetComponent call throws, so a renamed button breaks Awake.
        dicGameButton = new System.Collections.Generic.Dictionary<EGameId, Button>
        {
            {
                EGameId.Jump,
                transform.Find("Scroll View/Viewport/Content/ButtonJump").GetComponent<Button>()
            },
            {
                EGameId.Tower,
                transform.Find("Scroll View/Viewport/Content/ButtonTower").GetComponent<Button>()
            },
            {
                EGameId.TYT,
                transform.Find("Scroll View/Viewport/Content/ButtonTYT").GetComponent<Button>()
            },
            {
                EGameId.Game2048,
                transform.Find("Scroll View/Viewport/Content/Button2048").GetComponent<Button>()
            },
            {
                EGameId.Knife,
                transform.Find("Scroll View/Viewport/Content/ButtonKnife").GetComponent<Button>()
            },
            {
                EGameId.Star,
                transform.Find("Scroll View/Viewport/Content/ButtonStar").GetComponent<Button>()
            },
            {
                EGameId.PuzzleBall,
                transform.Find("Scroll View/Viewport/Content/ButtonPuzzleBall").GetComponent<Button>()
            },
            {
                EGameId.Snake,
                transform.Find("Scroll View/Viewport/Content/ButtonSnake").GetComponent<Button>()
            },
            {
                EGameId.TQWZ,
                transform.Find("Scroll View/Viewport/Content/ButtonTQWZ").GetComponent<Button>()
            }
        };
    }

    private void InitUIOnAwake()
    {
        buttonStore = transform.Find("ButtonStore").GetComponent<Button>();
    }

    private void InitListenerOnAwake()
    {
        // UnLockedGame and LockedGame take the EGameId as the event argument. InitCoin takes none.
        EventDispatcher.AddListener(EMessageType.InitCoin, InitCoin);
        EventDispatcher.AddListener<EGameId>(EMessageType.UnLockedGame, UnLockedGame);
        EventDispatcher.AddListener<EGameId>(EMessageType.LockedGame, LockedGame);
    }
    private void OnDestroy()
    {
        EventDispatcher.RemoveListener(EMessageType.InitCoin, InitCoin);
        EventDispatcher.RemoveListener<EGameId>(EMessageType.UnLockedGame, UnLockedGame);
        EventDispatcher.RemoveListener<EGameId>(EMessageType.LockedGame, LockedGame);
    }
    private void OnEnable()
    {
        InitCoin();
    }
    private void InitCoin()
    {
        // Concatenating with the empty string turns the number into text, so a coin value of 120
        // is shown as "120".
        textCoin.text = string.Empty + CoinEntity.Instance.coin;
    }

    private void UnLockedGame(EGameId eGameId)
    {
        // An id that has no button in the dictionary is logged as an error rather than raising a
        // KeyNotFoundException.
        if (dicGameButton.ContainsKey(eGameId))
        {
            // A white tint with full alpha shows the button sprite in its own colours. Hiding the
            // "ImageLock" child removes the lock icon.
            dicGameButton[eGameId].image.color = new Color(1f, 1f, 1f, 1f);
            {
                dicGameButton[eGameId].transform.Find("ImageLock").gameObject.SetActive(false);
            }
        }
        else
        {
            Debug.LogError("不存在" + eGameId);
        }
    }

    private void LockedGame(EGameId eGameId)
    {
        if (dicGameButton.ContainsKey(eGameId))
        {
            // A tint of 0.5 halves each colour channel, which greys the button. Alpha stays 1, so
            // the button remains opaque.
            dicGameButton[eGameId].image.color = new Color(0.5f, 0.5f, 0.5f, 1f);
            {
                dicGameButton[eGameId].transform.Find("ImageLock").gameObject.SetActive(true);
            }
        }
        else
        {
            Debug.LogError("不存在" + eGameId);
        }
    }
}
