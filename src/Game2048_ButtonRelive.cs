/*
 * Coin-paid revive whose cost is reliveCoin * reliveTime. OnEnable refreshes the labels and
 * disables the button when coins fall short. A click shows the tip panel and raises ShowTip with a
 * confirm callback. That callback checks the coins again, subtracts them, hides the panel and
 * reloads Game2048. Relive doubles reliveTime, so with reliveCoin 100 the costs run 100, 200, 400.
 */
using UnityEngine;
using UnityEngine.UI;

public class Game2048_ButtonRelive : MonoBehaviour
{
    public Text textContent;
    public Text textCoins;
    private GameMgr2048 mgr2048;
    public GameObject gameManager;
    private Button buttonRelive;
    void Awake()
    {
        mgr2048 = gameManager.GetComponent<GameMgr2048>();
        buttonRelive = GetComponent<Button>();
        buttonRelive.onClick.AddListener(ButtonRelive_OnClick);
    }

    public void ButtonRelive_OnClick()
    {
        // Only lanuageValue 0 or 1 raises a tip; any other value leaves the panel shown with no
        // message sent.
        GameMgr2048.instance.tipUI.gameObject.SetActive(true);
        if (ReliveData.lanuageValue == 0)
        {
            // The type arguments select the four-argument overload. The negative handler is null,
            // and the cost is computed again when the player confirms.
            EventDispatcher.TriggerEvent<string, string, DelPositive, DelNegative>(GameCore.EMessageType.ShowTip, "提示", "是否花费" + ReliveData.reliveCoin * ReliveData.reliveTime + "(" + CoinEntity.Instance.coin + ")金币进行复活", () =>
            {
                if (CoinEntity.Instance.coin >= ReliveData.reliveCoin * ReliveData.reliveTime)
                {

                    CoinSystem.instance.SubCoin(ReliveData.reliveCoin * ReliveData.reliveTime);
                    GameMgr2048.instance.tipUI.gameObject.SetActive(false);
                    Relive();
                }
                else
                {
                    // No coins are taken on this path; the tip panel stays open.
                    EventDispatcher.TriggerEvent<string, string, DelPositive>(GameCore.EMessageType.ShowDialog, "提示", "金币不足", null);
                }
            }, null);
        }
        else if (ReliveData.lanuageValue == 1)
        {
            EventDispatcher.TriggerEvent<string, string, DelPositive, DelNegative>(GameCore.EMessageType.ShowTip, "Tip", "Are you willing to spend " + ReliveData.reliveCoin * ReliveData.reliveTime + "(" + CoinEntity.Instance.coin + ") gold coins to revive?", () =>
            {
                if (CoinEntity.Instance.coin >= ReliveData.reliveCoin * ReliveData.reliveTime)
                {

                    CoinSystem.instance.SubCoin(ReliveData.reliveCoin * ReliveData.reliveTime);
                    GameMgr2048.instance.tipUI.gameObject.SetActive(false);
                    Relive();
                }
                else
                {
                    EventDispatcher.TriggerEvent<string, string, DelPositive>(GameCore.EMessageType.ShowDialog, "Tip", "Coins not enough.", null);
                }
            }, null);
        }
    }

    private void CheckCoin()
    {
        if (ReliveData.lanuageValue == 0)
        {
            // Other lanuageValue values leave textContent unchanged.
            textContent.text = string.Format("花费{0}金币用于复活", ReliveData.reliveTime * ReliveData.reliveCoin);
        }else if (ReliveData.lanuageValue == 1)
        {
            textContent.text = string.Format("Spend {0} coin to revive.", ReliveData.reliveTime * ReliveData.reliveCoin);
        }
        textCoins.text = string.Format("{0}", CoinEntity.Instance.coin);
        // Example: 150 coins against a cost of 200 disables the button.
        if (CoinEntity.Instance.coin < ReliveData.reliveTime * ReliveData.reliveCoin)
        {
            buttonRelive.interactable = false;
            return;
        }
        buttonRelive.interactable = true;
    }
    private void Relive()
    {
        if (SceneMgr.Instance != null)
        {
            // Doubled before the reload, so the next revive costs twice as much.
            ReliveData.reliveTime *= 2;
            ReliveData.isGame2048Relive = true;
            mgr2048.SaveTotalScore();
            SceneMgr.Instance.LoadSceneAsync("Game2048");
        }
        else
        {
            DebugUtil.Error("从_Init场景启动");
        }
    }

    private void OnEnable()
    {
        // Runs on each activation so the labels match the current coins and cost.
        CheckCoin();
    }
}
