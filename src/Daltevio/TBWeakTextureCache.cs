/*
 * Maps string keys to textures through weak references, so that caching a texture never keeps it
 * alive on its own.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Daltevio
{
    public class TBWeakTextureCache
    {
        private static Dictionary<string, WeakReference> _cache = new Dictionary<string, WeakReference>();

        public static void setTexture(string key, Texture2D texture)
        {
            _cache[key] = new WeakReference(texture);
        }

        public static Texture2D texture(string key)
        {
            WeakReference reference;
            if (_cache.TryGetValue(key, out reference))
            {
                // Gives null once the texture has been garbage collected, the same as for a key
                // that was never set.
                return reference.Target as Texture2D;
            }
            return null;
        }
    }
}
