/*
 * Sets the pack sprite to "cardpack_" plus the index, so 2 selects "cardpack_2", and turns the
 * reflection on if present.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
    public class CardPackObject : View
    {
        public UICache Base;
        public UICache Pack;
        public UICache Reflection;
        public void Refresh(int packSpriteIndex)
        {
            Pack.sprite.spriteName = string.Format("cardpack_{0}", packSpriteIndex);
            if (Reflection && Reflection.gameObject) Reflection.gameObject.SetActive(true);
        }
    }
}
