/*
 * Shows a card with its reflection and the sale price as a plus-prefixed, comma-separated gold
 * amount in a fixed color, all taken from Params when built.
 */
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.view;
using System;
using UnityEngine;

namespace com.quaretra.superstar.app.popup
{
	class CardSellPopup : Popup
	{
		public CardObject Card;
		public UILabel Gold;

		protected override void OnBuild()
		{
			Params param = (Params)ParamBuffer;

			Card.Refresh(param.cardParam);
			Card.ShowReflection();

			Gold.text = String.Format("+{0}", param.price.ToCommaSeparatedString());
			((UIWidget)this.Gold).color = SSColor.RGB_246_210_141;
		}

		public class Params : Popup.Params
		{
			public CardObject.Params cardParam;
			public int price;
		}
	}
}
