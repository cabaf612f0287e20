/*
 * Draws one card slot. Rebuild refreshes the cached UI pieces. Refresh first hides every tier
 * visual, sets the card sprite and then shows visuals by cardTier. A cardTier of -1 shows the
 * empty frame, tier 4 shows a numeric star count, and any other tier shows that many star sprites.
 * Tiers of 4 or more also light the glow.
 */
using UnityEngine;

using com.quaretra.superstar.app.view.main;
using Loca = com.quaretra.superstar.app;

namespace com.quaretra.superstar.app.view.ingame {
	public class IngameCardObject : View {

		#region Static

		public static readonly Vector3 DefaultSize = new Vector3(85, 120, 1);

		#endregion

		#region Inspector

		public UICache Parent;
		public UICache Fill;
		public UICache[] Tiers;
		public UICache TierEmpty;

		public UICache StarBase;
		public UICache[] Stars;
		public UINumber StarCount;
		public UICache Glow;

		#endregion

		#region Initialize

		public void Rebuild() {
			Parent.Rebuild(Parent.gameObject);
			Fill.Rebuild(Fill.gameObject);

			for (int i = 0; i < Tiers.Length; ++i) {
				Tiers[i].Rebuild(Tiers[i].gameObject, false);
			}

			TierEmpty.Rebuild(TierEmpty.gameObject, false);
			Glow.Rebuild(Glow.gameObject, false);
		}

		#endregion

		#region Action

		/// <summary>
		/// cardTier must index Tiers and CardStarSprites, and for tiers other than 4, starCount
		/// must not exceed Stars.Length.
		/// </summary>
		public void Refresh(IngameRenderer renderer, int cardNumber, int cardTier, int starCount) {
			HideTiers();

			Fill.sprite.sprite = renderer.CardAtlasSprites[cardNumber];
			StarBase.gameObject.SetActive(false);
			for (int i = 0, n = Stars.Length; i < n; ++i) {
				Stars[i].gameObject.SetActive(false);
			}
			StarCount.gameObjectCache.SetActive(false);

			if (-1 != cardTier) {
				Fill.transform.localScale = DefaultSize;
				Tiers[cardTier].gameObject.SetActive(true);

				if (4 == cardTier) {
					StarCount.gameObjectCache.SetActive(true);
					StarCount.Value = (uint) starCount;

				} else {
					StarBase.gameObject.SetActive(true);
					for (int j = 0; j < starCount; ++j) {
						Stars[j].gameObject.SetActive(true);
						Stars[j].sprite.sprite = renderer.CardStarSprites[cardTier];
					}
				}

				Glow.gameObject.SetActive(4 <= cardTier);

			} else {
				// An empty slot takes TierEmpty's scale instead of DefaultSize.
				Fill.transform.localScale = TierEmpty.transform.localScale;
				TierEmpty.gameObject.SetActive(true);
			}
		}

		public void HideTiers() {
			for (int i = 0; i < Tiers.Length; ++i) {
				Tiers[i].gameObject.SetActive(false);
			}
			TierEmpty.gameObject.SetActive(false);
			Glow.gameObject.SetActive(false);
		}

		#endregion
	}
}
