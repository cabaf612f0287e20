/*
 * Holds seven UI atlases on an object kept through scene loads. IngameLoadingDatas.Clear destroys
 * its GameObject.
 */
using UnityEngine;

using com.quaretra.superstar.app.view.main;
using Loca = com.quaretra.superstar.app;

namespace com.quaretra.superstar.app.view.ingame {
	public class IngameLoadingAsyncResources : MonoBehaviour {

		public UIAtlas IngameAtlas1;
		public UIAtlas IngameAtlas2;
		public UIAtlas IngameAtlas3;
		public UIAtlas IngameAtlas4;
		public UIAtlas IngameAtlas5;
		public UIAtlas IngameAtlas6;
		public UIAtlas IngameAtlas7;

		private void Awake() {
			DontDestroyOnLoad(this);
		}
	}
}
