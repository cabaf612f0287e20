/*
 * Releases Unity assets through their Unload extension. The single-texture overload takes the
 * texture by ref, and the two generic helpers unload each element of a sequence or of each array
 * in a sequence.
 */
using UnityEngine;
using System.Collections.Generic;

namespace com.quaretra.superstar.app.util
{
    public class UnloadTexture
    {
        public static void Unload(ref Texture2D texture)
        {
            if (texture != null)
            {
                texture.Unload();
                // Clearing the caller's variable makes a repeated call with it do nothing.
                texture = null;
            }
        }
        public static void UnloadAssetCollection<T>(IEnumerable<T> collection) where T : UnityEngine.Object
        {
            foreach (var texture in collection)
            {
                texture.Unload();
            }
        }
        public static void UnloadAssetsArrayCollection<T>(IEnumerable<T[]> arrCollection) where T : UnityEngine.Object
        {
            foreach (var array in arrCollection)
            {
                foreach (var texture in array)
                {
                    texture.Unload();
                }
            }
        }
    }
}
