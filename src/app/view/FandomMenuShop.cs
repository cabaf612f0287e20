/*
 * Sets the fandom point header and value, then refreshes a pre-placed item list: each item is
 * hidden and shown again only if refreshCallback returns parameters for its index. No items are
 * created here, so the list's size caps how many can be shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
	public class FandomMenuShop : View
	{
		public class Params
		{
			public string						pointHeader;
			public string						pointValue;
			
			public Func<int, FandomShopItemObject.Params>	refreshCallback;
		}
		
		public UILabel						PonintHeaderText;
		public UILabel						PointText;
		public List<FandomShopItemObject>	List;
		
		//---------------------------------------------------------
		public void Refresh( FandomMenuShop.Params p )
		{
			PonintHeaderText.text = p.pointHeader;
			PointText.text = p.pointValue;
			
			for( int i = 0; i < List.Count; ++i )
			{
				FandomShopItemObject member = List[i];
				member.gameObject.SetActive( false );
				
				FandomShopItemObject.Params param = p.refreshCallback( i );
				if( param != null )
				{
					member.gameObject.SetActive( true );
					member.Refresh( param );
				}
			}
		}
	}
}
