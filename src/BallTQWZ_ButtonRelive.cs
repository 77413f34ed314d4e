/*
 * Coin-revive button. OnEnable shows the price, reliveCoin × reliveTime, along with the player's
 * coins, and enables the button only when the player can afford it. A click opens a confirmation
 * tip in Chinese (lanuageValue 0) or English (1). Confirming checks the balance again, subtracts
 * the price and replays through UIManager; if coins fall short, a dialog is shown instead. Each
 * successful revive doubles reliveTime, so with reliveCoin 50 and reliveTime 1 the price goes 50,
 * then 100, then 200.
 */
using UnityEngine;
using UnityEngine.UI;
using TalroDor.BallX;
using GameCore;

/// <summary>
/// 点击复活按钮触发广告事件
/// </summary>
public class BallTQWZ_ButtonRelive : MonoBehaviour
{
    public GameObject uiPlayAgainPanel;
    public GameObject canvas;
    private UIManager uiMgr;
    private Button buttonRelive;
    public Text textContent;
    public Text textCoins;

    private void Awake()
    {
        buttonRelive = GetComponent<Button>();
        uiMgr = canvas.GetComponent<UIManager>();
        buttonRelive.onClick.AddListener(ButtonRelive_OnClick);
    }

    void ButtonRelive_OnClick()
    {
        TalroDor.CCBAN.GameManager.instance.tipUI.gameObject.SetActive(true);

        if (ReliveData.lanuageValue == 0)
        {
            // The prompt shows the price with the current coin count in parentheses; no action is
            // passed for declining.
            EventDispatcher.TriggerEvent(EMessageType.ShowTip, "提示", "是否花费" + ReliveData.reliveCoin * ReliveData.reliveTime + '(' + CoinEntity.Instance.coin + ')' + "金币进行复活", new DelPositive(() =>
            {
                if (CoinEntity.Instance.coin >= ReliveData.reliveCoin * ReliveData.reliveTime)
                {
                    CoinSystem.instance.SubCoin(ReliveData.reliveCoin * ReliveData.reliveTime, null);
                    TalroDor.CCBAN.GameManager.instance.tipUI.gameObject.SetActive(false);
                    Relive();
                }
                else
                {
                    EventDispatcher.TriggerEvent(EMessageType.ShowDialog, "提示", "金币不足", (DelPositive)null);
                }
                Debug.Log("金币复活");
            }), (DelNegative)null);
        }
        else if (ReliveData.lanuageValue == 1)
        {
            EventDispatcher.TriggerEvent(EMessageType.ShowTip, "Tip", "Are you willing to spend " + ReliveData.reliveCoin * ReliveData.reliveTime + '(' + CoinEntity.Instance.coin + ')' + " gold coins to revive?", new DelPositive(() =>
            {
                if (CoinEntity.Instance.coin >= ReliveData.reliveCoin * ReliveData.reliveTime)
                {
                    CoinSystem.instance.SubCoin(ReliveData.reliveCoin * ReliveData.reliveTime, null);
                    TalroDor.CCBAN.GameManager.instance.tipUI.gameObject.SetActive(false);
                    Relive();
                }
                else
                {
                    EventDispatcher.TriggerEvent(EMessageType.ShowDialog, "Tip", "Coins not enough.", (DelPositive)null);
                }
                
            }), (DelNegative)null);
        }
    }

    /// <summary>
    /// Called only from OnEnable, so the texts and interactability reflect the coin count when the
    /// panel appears.
    /// </summary>
    private void CheckCoin()
    {
        if (ReliveData.lanuageValue == 0)
        {
            textContent.text = string.Format("花费{0}金币用于复活", ReliveData.reliveTime * ReliveData.reliveCoin);
        }
        else if (ReliveData.lanuageValue == 1)
        {
            textContent.text = string.Format("Spend {0} coin to revive.", ReliveData.reliveTime * ReliveData.reliveCoin);
        }
        textCoins.text = string.Format("{0}", CoinEntity.Instance.coin);
        // Equality is enough: with 100 coins and a price of 100, the button stays enabled.
        if (CoinEntity.Instance.coin < ReliveData.reliveTime * ReliveData.reliveCoin)
        {
            buttonRelive.interactable = false;
        }
        else
        {
            buttonRelive.interactable = true;
        }
    }

    void Relive()
    {
        ReliveData.isBallTQWZRelive = true;
        // reliveTime works as a price multiplier here, not as a count of revives.
        ReliveData.reliveTime *= 2;
        uiMgr.OnReplayButton();
    }

    private void OnEnable()
    {
        CheckCoin();
    }
}
