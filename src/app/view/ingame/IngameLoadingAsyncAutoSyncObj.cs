/*
 * Holds an IngameAutoSync reference on an object that DontDestroyOnLoad keeps through scene loads.
 */
using UnityEngine;

using com.quaretra.superstar.app.view.main;
using Loca = com.quaretra.superstar.app;

namespace com.quaretra.superstar.app.view.ingame {
	public class IngameLoadingAsyncAutoSyncObj : MonoBehaviour {

		public IngameAutoSync Obj;

		private void Awake() {
			DontDestroyOnLoad(this);
		}
	}
}
