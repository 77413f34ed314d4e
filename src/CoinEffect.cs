/*
 * Plays one of three coin-reward animations on request and, once one finishes, fires a single
 * stored callback and hides the whole effect object. PlayCoinEffect writes the amount text,
 * activates and triggers the chosen Animator and replaces any pending callback. Update then polls
 * each Animator's normalized time every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinEffect : MonoBehaviour {

    public static CoinEffect instance;

    private Animator coinEffect01;
    private Animator coinEffect02;
    private Animator coinEffect03;
    private bool isPlay;
    private DelPlayCoinEffect delPlayCoinEffect;
    private void Awake()
    {
        instance = this;
    }

    public void PlayCoinEffect(int type,string coinText, DelPlayCoinEffect delPlayCoinEffect = null)
    {
        // The first effect's text is written for every type, including values outside 1 to 3,
        // where nothing else happens.
        coinEffect01.transform.Find("TextCoin").GetComponent<Text>().text = coinText;
        switch (type)
        {
            case 1:
                coinEffect01.gameObject.SetActive(true);
                coinEffect01.SetTrigger("Play");
                this.delPlayCoinEffect = delPlayCoinEffect;
                break;
            case 2:
                coinEffect02.gameObject.SetActive(true);
                coinEffect02.transform.Find("TextCoin").GetComponent<Text>().text = coinText;
                coinEffect02.SetTrigger("Play");
                this.delPlayCoinEffect = delPlayCoinEffect;
                break;
            case 3:
                coinEffect03.gameObject.SetActive(true);
                coinEffect03.transform.Find("TextCoin").GetComponent<Text>().text = coinText;
                coinEffect03.SetTrigger("Play");
                this.delPlayCoinEffect = delPlayCoinEffect;
                break;
        }
    }

    private void Update()
    {
        // normalizedTime reaches 1 at the end of one pass of the current state on layer 0.
        // Whichever of the three finishes runs the same callback and hide sequence.
        if (coinEffect01.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
        {
            //播放回调
            if (delPlayCoinEffect != null)
            {
                delPlayCoinEffect();
                // Clearing the field makes the callback fire once even if several Animators report
                // completion in the same frame.
                delPlayCoinEffect = null;
            }
            
            // Deactivating the object also stops Update until it is activated again.
            gameObject.SetActive(false);
        }

        if (coinEffect02.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
        {
            if (delPlayCoinEffect != null)
            {
                delPlayCoinEffect();
                delPlayCoinEffect = null;
            }

            gameObject.SetActive(false);
        }

        if (coinEffect03.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
        {
            if (delPlayCoinEffect != null)
            {
                delPlayCoinEffect();
                delPlayCoinEffect = null;
            }

            gameObject.SetActive(false);
        }
    }
}
