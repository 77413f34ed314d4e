/*
 * Holds the player's coin balance in one lazily created shared instance that is not tied to any
 * scene.
 */
using UnityEngine;

public class CoinEntity {

    private static CoinEntity instance;

    public static CoinEntity Instance
    {
        get {
            if(instance == null)
            {
                instance = new CoinEntity();
            }
            return instance;
        }
    }

    public int coin;
}
