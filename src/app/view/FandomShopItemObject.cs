/*
 * Displays one fandom shop item in a locked or unlocked state.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
	public class FandomShopItemObject : View
	{
		public class Params
		{
			public TexturePath					itemPath;
			public bool							isLocked;
			public string						lockLevel;
		}
		
		public UITexture					Box;
		public UITexture					Effect;
		public UICache						Lock;
		public UILabel						LockLevelText;
		
		//---------------------------------------------------------
		public bool IsLock
		{
			// Lock's visibility is the locked state. A missing Lock reads as unlocked, and setting
			// the value then does nothing.
			get
			{
				if( Lock != null && Lock.gameObject != null )
				{
					return Lock.gameObject.activeSelf;
				}
				
				return false;
			}
			set
			{
				if( Lock != null && Lock.gameObject != null )
				{
					Lock.gameObject.SetActive( value );
				}
			}
		}
		
		//---------------------------------------------------------
		public void Refresh( Params p )
		{
			Box.SetTexture( p.itemPath );
			Box.MakePixelPerfect();
			
			// A locked item fades the box to 0.2 alpha and shows the level text. Unlocking
			// restores full alpha and leaves the old text in place, hidden together with Lock.
			if( p.isLocked == true )
			{
				IsLock = true;
				
				Box.alpha = 0.2f;
				LockLevelText.text = p.lockLevel;
			}
			else
			{
				IsLock = false;
				
				Box.alpha = 1.0f;
			}
		}
	}
}
