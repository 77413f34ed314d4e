/*
 * Drives the revive button on the Snake play-again panel. On enable it shows the price and the
 * balance, and it disables the button when coins fall short. A click raises a ShowTip event in
 * Chinese or English, chosen by ReliveData.lanuageValue, and confirming charges the coins and
 * resumes the game. Each revive doubles reliveTime, so the price reliveCoin * reliveTime goes 10,
 * 20, 40 for a reliveCoin of 10 starting at reliveTime 1.
 */
using MiniGames.Snake;
using UnityEngine;
using UnityEngine.UI;
using GameCore;
using MiniGames;
public class Snake_ButtonRelive : MonoBehaviour
{
    public Text textContent;
    public Text textCoins;
    public GameObject uiPlayAgainPanel;
    private Button buttonRelive;

    /// <summary>
    /// Awake runs before the first OnEnable, so buttonRelive is set before CheckCoin reads it. The
    /// Button must sit on this same GameObject.
    /// </summary>
    void Awake()
    {
        buttonRelive = GetComponent<Button>();

        buttonRelive.onClick.AddListener(ButtonRelive_OnClick);
    }

    private void ButtonRelive_OnClick()
    {
        // The tip panel is activated before the event is raised, so that listeners it adds in its
        // Awake exist when ShowTip fires.
        GameMgrSnake.Instance.tipUI.gameObject.SetActive(true);
        if (ReliveData.lanuageValue == 0)
        {
            EventDispatcher.TriggerEvent<string, string, DelPositive, DelNegative>(EMessageType.ShowTip, "提示", $"是否花费{ReliveData.reliveCoin * ReliveData.reliveTime}({CoinEntity.Instance.coin})金币进行复活", delegate
            {
                if (CoinEntity.Instance.coin >= ReliveData.reliveCoin * ReliveData.reliveTime)
                {
                    // Charge before calling Relive: Relive doubles reliveTime, so charging
                    // afterwards would take twice the price shown.
                    CoinSystem.instance.SubCoin(ReliveData.reliveCoin * ReliveData.reliveTime, null);
                    GameMgrSnake.Instance.tipUI.gameObject.SetActive(false);
                    Relive();
                }
                else
                {
                    // With a null callback, the dialog's confirm button just closes the tip panel.
                    EventDispatcher.TriggerEvent<string, string, DelPositive>(EMessageType.ShowDialog, "提示", "金币不足", null);
                }
                Debug.Log("金币复活");
            }, null);
        }
        else if (ReliveData.lanuageValue == 1)
        {
            EventDispatcher.TriggerEvent<string, string, DelPositive, DelNegative>(EMessageType.ShowTip, "Tip", $"Are you willing to spend {ReliveData.reliveCoin * ReliveData.reliveTime}({CoinEntity.Instance.coin}) gold coins to revive?", delegate
            {
                if (CoinEntity.Instance.coin >= ReliveData.reliveCoin * ReliveData.reliveTime)
                {
                    CoinSystem.instance.SubCoin(ReliveData.reliveCoin * ReliveData.reliveTime, null);
                    GameMgrSnake.Instance.tipUI.gameObject.SetActive(false);
                    Relive();
                }
                else
                {
                    EventDispatcher.TriggerEvent<string, string, DelPositive>(EMessageType.ShowDialog, "Tip", "Coins not enough.", null);
                }
            }, null);
        }
    }

    private void Relive()
    {
        ReliveData.reliveTime *= 2;
        ReliveData.isGameSnakeRelive = true;
        ReliveData.gameSnakeScore = GameMgrSnake.Instance.Score;
        GameMgrSnake.Instance.ContinueGame();
        uiPlayAgainPanel.SetActive(false);
    }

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
    /// Runs each time the panel shows, so the price reflects the doubled reliveTime after an
    /// earlier revive.
    /// </summary>
    private void OnEnable()
    {
        CheckCoin();
    }

}
