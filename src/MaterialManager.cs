/*
 * Maps 2048-style tile values to materials, shared through a static Instance set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 获取Tile的材质类
/// </summary>
public class MaterialManager : MonoBehaviour
{
    public List<Material> materials;

    public static MaterialManager Instance
    {
        get;
        private set;
    }

    void Awake()
    {
        Instance = this;
        hashed = new Dictionary<int, Material>();
        int value = 2;
        int i = 0;

        while (value < 4096)
        {
            // Keys are the eleven powers of two from 2 to 2048, cycling through materials: with
            // three, 16 gets the first again.
            hashed.Add(value, materials[i % materials.Count]);
            value *= 2;
            i++;
        }
    }

    Dictionary<int, Material> hashed;

    public Material GetMaterial(int tileValue)
    {
        return hashed[tileValue];
    }

    void OnDestroy()
    {
        materials.Clear();
        hashed.Clear();
        materials = null;
        hashed = null;
        Instance = null;
    }
}
