/*
 * Copies the purchase parameters into the item view's parameters and refreshes it; OnBuy plays the
 * select sound and confirms with Ok.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.popup
{
	public class FandomBuyPopup : Popup
	{

		public app.view.FandomItemObject Item;


		public class Params : Popup.Params
		{
			public int exp;
			public int fandomPoint;
			public int price;
			public string btnStr;
			public string iconName;
			public string priceIconName;
		}

		protected override void OnBuild()
		{
			FandomBuyPopup.Params e = (FandomBuyPopup.Params)ParamBuffer;

			view.FandomItemObject.Params p = new view.FandomItemObject.Params();
			p.exp = e.exp;
			p.fandomPoint = e.fandomPoint;
			p.price = e.price;
			p.btnStr = e.btnStr;
			p.iconName = e.iconName;
			p.priceIconName = e.priceIconName;

			Item.Refresh(p);
		}


		void OnBuy()
		{
			SoundFx.Play(control.AssetControl.SOUND_SELECT);
			Ok();
		}

	}
}
