/*
 * Provides one shared Oppo object, created on the first read of Instance, whose public members are
 * the entry points for banner, interstitial and splash ads and for leaving the game.
 */
using UnityEngine;


public class Oppo
{
    /// <summary>
    /// 定义全局变量
    /// </summary>
    private static Oppo _instance;

    public static Oppo Instance
    {
        get
        {
            // The first read creates the object and runs preInitAdmob before returning it, so
            // later reads get the same object and that step does not repeat.
            if (_instance == null)
            {
                _instance = new Oppo();
                _instance.preInitAdmob();

            }
            return _instance;
        }
    }



    private AndroidJavaObject jo;

    void preInitAdmob()
    {

    }

    public void InitBanner()
    {

    }

    public void showBanner()
    {

    }

    public void RemoveBanner()
    {

    }

    public void InitInterstitial()
    {

    }

    public void loadInterstitial()
    {

    }
    public void showInterstitial()
    {

    }

    public void InitSplash()
    {

    }

    public void showSplash()
    {

    }

    public void ExitGame()
    {

    }


}
