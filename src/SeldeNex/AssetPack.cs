/*
 * Wraps a loaded Unity Object with a keep-in-memory flag; the constructor does not set StackCount,
 * so it starts at 0.
 */
using UnityEngine;

namespace SeldeNex
{
    public class AssetPack
    {
        public bool IsKeepInMemory;
        public Object Asset;
        public int StackCount;

        public AssetPack(Object asset, bool isKeepInMemory)
        {
            Asset = asset;
            IsKeepInMemory = isKeepInMemory;
        }
    }
}
