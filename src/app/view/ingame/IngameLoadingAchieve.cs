/*
 * Shows the first starCount stars and hides the rest. Every shown star uses a sprite name built
 * from the difficulty, so difficult 2 gives "star_2".
 */
using UnityEngine;

using com.quaretra.superstar.app.view.main;
using Loca = com.quaretra.superstar.app;

namespace com.quaretra.superstar.app.view.ingame {
	public class IngameLoadingAchieve : View {

		public UILabel Header;
		public UICache[] Stars;

		public void Refresh(int starCount, int difficult) {
			for(int i = 0; i < Stars.Length; ++i) {
				UICache star = Stars[i];
				star.gameObject.SetActive(false);

				if(i < starCount) {
					star.gameObject.SetActive(true);

					star.sprite.spriteName = string.Format("star_{0}", difficult);
				}
			}
		}
	}
}
