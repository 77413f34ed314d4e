/*
 * Drives the coin revive button. The cost is reliveCoin × reliveTime, and reliveTime doubles after
 * each revive, so with reliveCoin 10 and reliveTime 1 the cost runs 10, 20, 40. A click raises a
 * ShowTip event carrying the price and a confirm delegate. Confirming spends the coins and
 * revives, or raises a "not enough coins" dialog. OnEnable refreshes the price text, the coin
 * count and whether the button can be pressed.
 */
using MiniGamesJump;
using UnityEngine;
using UnityEngine.UI;
using GameCore;
public class JumpNew_ButtonRelive : MonoBehaviour
{
    public Transform uiPlayerAgainPanel;

    public Transform playerParent;

    private Button buttonRelive;
    public Text textContent;
    public Text textCoins;

    void Awake()
    {
        buttonRelive = GetComponent<Button>();
        buttonRelive.onClick.AddListener(ButtonRelive_OnClick);
    }

    void ButtonRelive_OnClick()
    {
        // The tip panel is activated before ShowTip is triggered, so it is visible for the prompt.
        MiniGamesJump.GameMgr.Instance.tipUI.gameObject.SetActive(true);
        if (ReliveData.lanuageValue == 0)
        {
            EventDispatcher.TriggerEvent<string, string, DelPositive, DelNegative>(EMessageType.ShowTip, "提示",
                "是否花费" + ReliveData.reliveCoin * ReliveData.reliveTime + "(" + CoinEntity.Instance.coin + ")" + "金币进行复活", () =>
                {
                    // Coins are checked again on confirm because the balance can change while the
                    // prompt is open. The check uses >=, so an exact balance is enough.
                    if (CoinEntity.Instance.coin >= ReliveData.reliveCoin * ReliveData.reliveTime)
                    {
                        CoinSystem.instance.SubCoin(ReliveData.reliveCoin * ReliveData.reliveTime, null);
                        MiniGamesJump.GameMgr.Instance.tipUI.gameObject.SetActive(false);
                        Relive();
                        SDKManager.Instance.ShowBanner("0");
                    }
                    else
                    {
                        EventDispatcher.TriggerEvent<string, string, DelPositive>(EMessageType.ShowDialog, "提示", "金币不足", null);
                    }
                    Debug.Log("金币复活");
                }, null);
        }
        else if (ReliveData.lanuageValue == 1)
        {
            // English branch. A language value other than 0 or 1 raises no prompt.
            EventDispatcher.TriggerEvent<string, string, DelPositive, DelNegative>(EMessageType.ShowTip, "Tip",
                "Are you willing to spend " + ReliveData.reliveCoin * ReliveData.reliveTime + "("
                + CoinEntity.Instance.coin + ")" + " gold coins to revive?", () =>
                {
                    if (CoinEntity.Instance.coin >= ReliveData.reliveCoin * ReliveData.reliveTime)
                    {
                        CoinSystem.instance.SubCoin(ReliveData.reliveCoin * ReliveData.reliveTime, null);
                        MiniGamesJump.GameMgr.Instance.tipUI.gameObject.SetActive(false);
                        Relive();
                    }
                    else
                    {
                        EventDispatcher.TriggerEvent<string, string, DelPositive>(EMessageType.ShowDialog, "Tip", "Coins not enough.", null);
                    }
                },null);
        }
    }

    void Relive()
    {
        // Doubling before the move raises the price for the next revive. For example, 20 becomes
        // 40 when reliveCoin is 10.
        ReliveData.reliveTime *= 2;

        var x = JumpPlayer.beforePos.x;
        var y = 5;
        var z = JumpPlayer.beforePos.z;
        playerParent.localPosition = new Vector3(x, y, z);
        playerParent.GetChild(0).localEulerAngles = new Vector3(0, 0, 0);

        MiniGamesJump.GameMgr.Instance.ReLive();

        uiPlayerAgainPanel.gameObject.SetActive(false);
    }

    void CheckCoin()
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
        // With 15 coins and a cost of 20 the button is disabled. With 20 or more it is enabled.
        if (CoinEntity.Instance.coin < ReliveData.reliveTime * ReliveData.reliveCoin)
        {
            buttonRelive.interactable = false;
        }
        else
        {
            buttonRelive.interactable = true;
        }
    }

    /// <summary>
    /// The check runs on each enable, so the text and state match the current balance every time
    /// the panel opens.
    /// </summary>
    void OnEnable()
    {
        CheckCoin();
    }
}
