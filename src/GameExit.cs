using UnityEngine;

public class GameExit : MonoBehaviour
{
    private bool IsTiming = false;
    private float CountDown;
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    private void ExitDetection()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (CountDown == 0)
            {
                CountDown = Time.time;
                IsTiming = true;
            }
            else
            {
                Application.Quit();
            }

        }
        
        if (IsTiming && (Time.time - CountDown) > 2)
        {
            CountDown = 0;
            IsTiming = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
#if !UNITY_EDITOR && UNITY_ANDROID || UNITY_STANDALONE_WIN
        if(Input.GetKeyUp(KeyCode.Escape))
        {
            SDKManager.Instance.Exit();
        }
#endif
    }
}
