// Stand-in for iTween (a tweening library, plain): Hash and PunchScale, run on the engine's frame loop.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3 from, amount;
    float time = 1f, elapsed;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    /// Shakes the scale by the amount given (x, y, z) and settles back to the start scale over "time" seconds.
    public static void PunchScale(GameObject target, Hashtable args)
    {
        var tween = target.AddComponent<iTween>();
        tween.from = target.transform.localScale;
        tween.amount = new Vector3(Get(args, "x", 0f), Get(args, "y", 0f), Get(args, "z", 0f));
        tween.time = Get(args, "time", 1f);
    }

    static float Get(Hashtable args, string key, float fallback) => args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = Mathf.Min(elapsed / time, 1f);
        transform.localScale = from + amount * (Mathf.Sin(t * Mathf.PI * 6f) * (1f - t));
        if (t >= 1f) Destroy(this);
    }
}
