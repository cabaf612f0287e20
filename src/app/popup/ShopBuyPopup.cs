/*
 * Confirms a shop purchase. OnBuild moves MessageBase to the height given in Params, copies the
 * item fields into a ShopBuyItemObject.Params and refreshes the shown Item with it.
 */
using System;
using com.quaretra.superstar.app.view;

namespace com.quaretra.superstar.app.popup {
	public class ShopBuyPopup : Popup {
		public UICache BodyBase;
		public UnityEngine.Vector3 BodyPosition;
		public ShopBuyItemObject Item;
		
		public class Params : Popup.Params {
			public int messageHeight;
			public TexturePath itemPath;
			public bool isPriceMax;
			public string price;
			public bool isCardPack;
			public bool isNormal;
			public int packIndex;
		}
		
		protected override void OnBuild() {
			var p = ParamBuffer as Params;
			var vec = MessageBase.transform.localPosition;
			// Only y changes; x and z keep their current local values.
			vec.y = p.messageHeight;
			MessageBase.transform.localPosition = vec;
			var prms = new ShopBuyItemObject.Params();
			prms.itemPath = p.itemPath;
			prms.isCardPack = p.isCardPack;
			prms.isNormal = p.isNormal;
			prms.packIndex = p.packIndex;
			prms.price = p.price;
			prms.isPriceMax = p.isPriceMax;
			Item.Refresh(prms);
		}
		
		protected override void OnClose() {
			// Item is destroyed on close; in this class OnBuild is the only other method that uses
			// it.
			UnityEngine.Object.Destroy(Item);
		}
	}
}
