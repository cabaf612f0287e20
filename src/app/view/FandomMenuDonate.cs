/*
 * Shows either the donation body or the empty state, never both: both are hidden first, and
 * isAvailable picks the one to turn back on. In the body, each pre-placed Items slot is hidden and
 * shown again only when refreshCallback returns parameters for its index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
	public class FandomMenuDonate : View
	{
		public class Params
		{
			public bool						isAvailable;
			public string					infoStr;
			public string					decoStr;
			public string					emptyStr;
			public Func<int, FandomItemObject.Params>		refreshCallback;
		}
		
		public UICache						Body;
		public UILabel						InfoText;
		public UILabel						DecoText;
		public List<FandomItemObject>		Items;
		public UICache						Empty;
		public UILabel						EmptyText;
		
		//---------------------------------------------------------
		public void Refresh( FandomMenuDonate.Params p )
		{
			Body.gameObject.SetActive( false );
			Empty.gameObject.SetActive( false );
			
			if( p.isAvailable == true )
			{
				InfoText.text = p.infoStr;
				DecoText.text = p.decoStr;
				
				Body.gameObject.SetActive( true );
				
				for( int i = 0; i < Items.Count; ++i )
				{
					FandomItemObject fandom = Items[i];
					fandom.gameObject.SetActive( false );
					
					// Called once per existing slot; a null return leaves that slot hidden.
					FandomItemObject.Params param = p.refreshCallback( i );
					if( param != null )
					{
						fandom.gameObject.SetActive( true );
						fandom.Refresh( param );
					}
				}
			}
			else
			{
				EmptyText.text = p.emptyStr;
				
				Empty.gameObject.SetActive( true );
			}
		}
	}
}
