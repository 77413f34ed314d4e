/*
 * Bundles the text, URL, image and subject of a share request into one struct, which is copied
 * whenever it is passed by value.
 */
using UnityEngine;

namespace EasyMobile
{
    public static class iOSNativeShare
    {
        public struct ShareData
        {
            public string text;
            public string url;
            public string image;
            public string subject;
        }
    }
}
