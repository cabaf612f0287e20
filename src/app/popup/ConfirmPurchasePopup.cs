/*
 * Shows an item texture at its pixel size and the price only when it is positive. The background
 * is fully opaque in the ingame scene, and the texture component is destroyed on close.
 */
using com.quaretra.superstar.app.control;
using UnityEngine;

namespace com.quaretra.superstar.app.popup
{
	public class ConfirmPurchasePopup : Popup
	{
		public UICache BodyBase;
		public Vector3 BodyPosition;
		public UITexture Box;
		public UILabel Price;

		protected override void OnBuild()
		{
			Params param = (Params)ParamBuffer;

			if (SceneControl.SceneId == SceneControl.SCENE_TYPE.Ingame)
			{
				Bg.sprite.alpha = 1;
			}

			Box.SetTexture(param.itemPath, false);
			Box.MakePixelPerfect();

			if (0 < param.price)
			{
				Price.gameObject.SetActive(true);
				Price.text = param.price.ToCommaSeparatedString();
			}
			else
			{
				Price.gameObject.SetActive(false);
			}
		}

		protected override void OnClose()
		{
			GameObject.Destroy(Box);
		}

		public class Params : Popup.Params
		{
			public TexturePath itemPath;
			public int price;
		}
	}
}
