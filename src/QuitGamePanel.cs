/*
 * Wires the root Button and the BG/Back and BG/Quit child buttons in Awake, then hides the panel.
 * OpenPanel toggles the panel through the static reference. Quit hands off to
 * SDKManager.Instance.Exit.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuitGamePanel : MonoBehaviour {
	
	private static QuitGamePanel instance;
	
	private Text Desc;
	
	private void Awake()
	{
		instance = this;
		// Both the root Button and BG/Back call Close.
		transform.GetComponent<Button>().onClick.AddListener(Close);
		transform.Find("BG/Back").GetComponent<Button>().onClick.AddListener(Close);
		transform.Find("BG/Quit").GetComponent<Button>().onClick.AddListener(ExitGame);
		
		Desc = transform.Find("BG/Text").GetComponent<Text>();
		
		// Hiding here needs the object to be active when it loads. Because instance is already
		// set, OpenPanel can still reach the panel while it is hidden.
		gameObject.SetActive(false);
	}
	
	public static void OpenPanel(){
		if(instance!=null){
			instance.Open();
		}
	}
	
	
	private void Open()
	{
		if(gameObject.activeSelf)
		{
			Close();
			return;
		}

		gameObject.SetActive(true);
	}
	
	private void Close(){
		gameObject.SetActive(false);
	}
	
	private void ExitGame()
	{
		SDKManager.Instance.Exit();
	}
}
