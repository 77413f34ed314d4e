/*
 * A coin-paid revive button whose price is reliveCoin * reliveTime. It doubles after each revive
 * because Relive multiplies the shared reliveTime by 2. OnEnable refreshes the price text and the
 * balance, and enables the button only when the balance covers the price. A click opens the tip UI
 * and raises a ShowTip event in the language chosen by lanuageValue. Its confirm callback checks
 * the balance again, subtracts the coins and revives, or raises a not-enough-coins dialog.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class Tower_ButtonRelive : MonoBehaviour
{
	public Text textCoins;

    public Text textContent;

    public Text counterText;

	Button buttonRelive;

	public Transform uiPlayAgainPanel;

	private void Awake()
	{
        buttonRelive = GetComponent<Button>();
		
		buttonRelive.onClick.AddListener(ButtonRelive_OnClick);
	}
	
	private void ButtonRelive_OnClick()
	{
      // The tip UI is hidden only after a successful purchase; when coins are short it stays open
      // while the dialog is raised.
      MiniGames.Tower.GameManager.Instance.tipUI.gameObject.SetActive(true);

        // Only language values 0 and 1 are handled; any other value opens the tip UI but raises no
        // prompt.
        if (ReliveData.lanuageValue == 0)
        {

            // The prompt shows the price followed by the balance in parentheses, so reliveCoin 50
            // and reliveTime 2 with 300 coins read as "100(300)".
            EventDispatcher.TriggerEvent<string, string, DelPositive, DelNegative>(GameCore.EMessageType.ShowTip, "提示", "是否花费" + ReliveData.reliveCoin * ReliveData.reliveTime + "(" + CoinEntity.Instance.coin + ")" + "金币进行复活",
            new DelPositive(() =>
            {
                // The callback runs only when the player confirms, so the balance is checked again
                // here rather than trusted from when the prompt opened.
                if (CoinEntity.Instance.coin >= ReliveData.reliveCoin * ReliveData.reliveTime)
                {
                    CoinSystem.instance.SubCoin(ReliveData.reliveCoin * ReliveData.reliveTime, null);

                    MiniGames.Tower.GameManager.Instance.tipUI.gameObject.SetActive(false);

                    Relive();

                }
                else
                {
                    EventDispatcher.TriggerEvent<string, string, DelPositive>(GameCore.EMessageType.ShowDialog, "提示", "金币不足", null);
                }

                Debug.Log("金币复活");
            }), null);
        }
        else if(ReliveData.lanuageValue == 1)
        {
            EventDispatcher.TriggerEvent<string, string, DelPositive, DelNegative>(GameCore.EMessageType.ShowTip, "Tip", "Are you willing to spend " + ReliveData.reliveCoin * ReliveData.reliveTime + "(" + CoinEntity.Instance.coin + ")" + " gold coins to revive?",
            new DelPositive(() =>
            {
                if (CoinEntity.Instance.coin >= ReliveData.reliveCoin * ReliveData.reliveTime)
                {
                    CoinSystem.instance.SubCoin(ReliveData.reliveCoin * ReliveData.reliveTime, null);

                    MiniGames.Tower.GameManager.Instance.tipUI.gameObject.SetActive(false);

                    Relive();
                }
                else
                {
                    EventDispatcher.TriggerEvent<string, string, DelPositive>(GameCore.EMessageType.ShowDialog, "Tip", "Coins not enough.", null);
                }

            }), null);

            
        }
	}

	private void Relive()
	{
        // Doubling before reviving raises the next price: with reliveCoin 50 and reliveTime 1,
        // this revive costs 50, then 100, then 200.
        ReliveData.reliveTime *= 2;

        MiniGames.Tower.GameManager.Instance.OnReliveButton();

		counterText.gameObject.SetActive(true);

		uiPlayAgainPanel.gameObject.SetActive(false);
	}

	private void CheckCoin()
	{
        if (ReliveData.lanuageValue == 0)
        {
            textContent.text = string.Format("花费{0}金币用于复活", ReliveData.reliveTime * ReliveData.reliveCoin);
        }
        else if(ReliveData.lanuageValue == 1)
        {
            textContent.text = string.Format("Spend {0} coin to revive.", ReliveData.reliveTime * ReliveData.reliveCoin);
        }

		
		textCoins.text = string.Format("{0}", CoinEntity.Instance.coin);

        // An equal balance is enough, so 100 coins against a price of 100 leaves the button
        // interactable.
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
	/// Rechecking on every enable keeps the price and button state current after reliveTime doubles
	/// or the balance changes.
	/// </summary>
	private void OnEnable()
	{
		CheckCoin();
	}
	
}
