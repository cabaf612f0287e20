/*
 * Profile portrait with a face texture, a tier color and a mark. Each update is skipped when its
 * target is unassigned, and the mark starts hidden.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
    public class Profile : View, IWaitable
    {
		public UITexture	Face;
		public UICache		Tier;
		public UICache		Mark;
		
		//---------------------------------------------------------
		private void Awake()
		{
			useGUILayout = false;
			Mark.gameObject.SetActive( false );
		}
		
		public void UpdateFace( TexturePath path )
		{
			if( Face != null )
			{
				Face.SetTexture( path );
			}
		}
		
		public void UpdateTier( Color color )
		{
			if( Tier != null )
			{
				Tier.sprite.color = color;
			}
		}
		
		public void UpdateMark( bool isMark )
		{
			if( Mark != null )
			{
				Mark.gameObject.SetActive( isMark );
			}
		}

		
		//=========================================================
		public bool IsDone
		{
			get
			{
				// Reports unfinished only while the object exists, is active and has Face
				// disabled; a destroyed or inactive profile counts as done.
				if( this && this.gameObject && this.gameObject.activeSelf && Face.enabled == false )
				{
					return false;
				}
				
				return true;
			}
		}
	}
}
