/*
 * Holds game-wide static values, such as relive flags and scores per game, share and ad counters,
 * language and player name, with defaults of one relive and 20 relive coins. Being static, these
 * values persist across scene loads, and this class does not save them.
 */
using UnityEngine;

public class ReliveData : MonoBehaviour {

    public static int reliveTime = 1;
    public static bool isGame2048Relive;
    public static float game2048Score;
    public static bool isGameSnakeRelive;
    public static int gameSnakeScore;
    public static bool isBallTQWZRelive;

    public static bool isShare;
    public static bool isRelive;

    public static int lanuageValue;

    public static string playerName;
    public static string languageStr;

    public static int isLoginDaily;

    public static float loadAdLimitTime = 10.0f;

    public static bool isLogin;

    public static int lookAdCount;

    public static int shareCount;

    public static int reliveCoin = 20;

    void Awake()
    {

    
    }
}
