/*
 * A popup that, when the card store display list has more than two entries, places a card pack
 * shop item under BodyBase at BodyPosition and fills it from the second entry. The body's UIButton
 * then tweens the item's effect object, and OnClose destroys the item component if one was built.
 */
using UnityEngine;

using com.quaretra.superstar.app.view;

using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;

namespace com.quaretra.superstar.app.popup
{
	public class ShopBuyTipsPopup : Popup
	{
        public class Params : Popup.Params
	    {
            public int messageHeight;
	    }

        public UICache BodyBase;
        public Vector3 BodyPosition;
        private ShopItemObject shopItem;

		public ShopBuyTipsPopup()
		{
		}
		
		override protected void OnBuild()
		{
		    // ParamBuffer must hold a ShopBuyTipsPopup.Params, or the cast throws.
		    var pm = (Params)ParamBuffer;

			if(CardStoreControl.DisplayList.Count > 2)
			{
                GameObject GoldShopPreb = Resources.Load<GameObject>(View.ShopCardpackItemPath);

                GameObject newElement = (GameObject)GameObject.Instantiate( GoldShopPreb );
                newElement.transform.parent = BodyBase.transform;

				// Transform 초기화 
                newElement.transform.localScale = Vector3.one;
                newElement.transform.localRotation = Quaternion.identity;
                newElement.transform.localPosition = BodyPosition;

                shopItem = newElement.GetComponent<ShopItemObject>();

                UIButton btn = BodyBase.gameObject.GetComponent<UIButton>();

                // Pressing the popup body plays the tween on the shop item's effect rather than on
                // the body itself.
                btn.tweenTarget = shopItem.Effect.gameObject;

                CardStoreControl.Data item = CardStoreControl.DisplayList[1];

                ShopItemObject.Params sideItem = new ShopItemObject.Params();
                sideItem.isActive = true;
                sideItem.itemPath = (TexturePath)item.ProductImageDownloadPath;
                sideItem.isActive = true;
                sideItem.isCardPack = true;
                sideItem.isNormal = true;
                // packIndex matches the DisplayList index read above.
                sideItem.packIndex = 1;

                shopItem.Refresh( sideItem );    
			}
		}
		
		override protected void OnClose()
		{

            if (null != shopItem)
            {
                Destroy(shopItem);
            }
		}
	}
}
