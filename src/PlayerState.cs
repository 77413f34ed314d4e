/*
 * Keeps one PlayerState component holding the player's score data, created on the first use of
 * Instance and loaded from GameSerializer under one fixed key. AddScore updates the data and saves
 * it at once, so each score change is written to storage.
 */
using UnityEngine;

using ValriTec;

public class PlayerState : MonoBehaviour {
    private static PlayerState instance;

    public PlayerData data;

    public static PlayerState Instance
    {
        get
        {
            if(instance == null)
            {
                // AddComponent runs Awake, which already stores this as instance. LoadData then
                // fills data, and a new PlayerData is used when nothing was stored.
                instance = new GameObject("PlayerState").AddComponent<PlayerState>();
                instance.LoadData();
                if(instance.data == null)
                {
                    instance.data = new PlayerData();
                }
            }
            return instance;
        }
    }

    PlayerState()
    {
        
    }

    public void Awake()
    {
        if(instance == null)
        {
            instance = this;
        }
        else
        {
            if(instance != this)
            {
                // Destroy(this) removes only this duplicate component, not its GameObject.
                Destroy(this);
            }
        }
    }

    public void LoadData()
    {
        data = GameSerializer.Instance.GetElement<PlayerData>("playerData2048");
    }

    public void SaveData()
    {
        GameSerializer.Instance.SaveElement<PlayerData>(data, "playerData2048");
    }
	
	public void AddScore(int scoreIndex,float amount)
    {
        data.AddScore(scoreIndex, amount);
        SaveData();
    }

    void OnDestroy()
    {
        // Only the stored PlayerState clears instance, so the next Instance access creates and
        // reloads a new one.
        if (instance == this)
            instance = null;
    }

}
