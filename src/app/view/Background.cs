/*
 * Panel content that registers itself as the static Background.Instance when it awakes. Purge
 * clears that reference, and the start hook does nothing.
 */
using com.quaretra.superstar.app.util;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
    public class Background : GamePanelContents
    {
        public static Background Instance = null;


        public static void Purge()
        {
            Instance = null;
        }

        protected override void OnAwake()
        {
            Instance = this;
        }

        protected override void OnStart()
        {
            // NOP
        }
    }
}
