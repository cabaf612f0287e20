/*
 * Fills the fandom info panel with the level, emblem, name, point progress, the fandom message,
 * the member count, the user's own row and a member list. List rows are instantiated from
 * ObjectPrefab on demand and kept. Refresh only grows that pool, then hides every row and shows
 * the rows for which refreshCallback returns parameters. GetHeight counts the active rows, so it
 * reflects the last Refresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
	public class FandomMenuInfo : View
	{
		public class Params
		{
			public GameObject					target;
			public float						intervalPosY;
			
			public bool							isMaxLevel;
			public string						level;
			public TexturePath					emblem;
			public string						name;
			public int							pointCount;
			public int							pointMaxCount;
			public float						pointProgress;
			public bool							isModifyMessage;
			public string						message;
			public int							memberCount;
			public int							memberMaxCount;
			public string						maxText;
			public FandomMemberObject.Params	myParams;
			
			//-----
			public int							length;
			/// <summary>
			/// Called once for each newly instantiated row, with its index and object, before the
			/// row's component is wired to target.
			/// </summary>
			public Action<int, GameObject>		createCallback;
			public Func<int, FandomMemberObject.Params>	refreshCallback;
		}
		
		public UILabel						Level;
		public UITexture					Emblem;
		public UILabel						Name;
		
		public UILabel						PointCount;
		public UILabel						PointMaxCount;
		public UIFrameAnimationGauge		PointGauge;
		
		public UICache						DefaultMsgBase;
		public UICache						DefaultMsgBox;
		public UILabel						DefaultMsg;
		public UIInput						InputMsg;
		public UILabel						InputDummy;
		public UICache						BtnWrite;
		public UICache						BtnConfirm;
		public UILabel						MemberCount;
		
		public FandomMemberObject			My;
		
		public UICache						ListBase;
		public GameObject					ObjectPrefab;
		//---------------------------------------------------------
		
		private List<FandomMemberObject>	List;
		/// <summary>
		/// Number of rows created so far; CreateObjects resumes from this index, so existing rows
		/// are not created again.
		/// </summary>
		private int							lastCreateIndex;
		
		private void Awake()
		{
			List = new List<FandomMemberObject>();
		}
		
		public void Refresh( FandomMenuInfo.Params p )
		{
			Level.text = p.level;
			Emblem.SetTexture( p.emblem, true );
			Name.text = p.name;
			
			// Both labels are switched off, then one is turned back on: the max-level text, or the
			// color-tagged count pair built from pointCount and pointMaxCount.
			PointCount.enabled = false;
			PointMaxCount.enabled = false;
			
			if( p.isMaxLevel == true )
			{
				PointMaxCount.enabled = true;
				PointMaxCount.text = p.maxText;
			}
			else
			{
				PointCount.enabled = true;
				string strCount = p.pointCount.ToCommaSeparatedString();
				string strMaxCount = p.pointMaxCount.ToCommaSeparatedString();
				PointCount.text = string.Format( "[00FF00]{0} [828282]/ {1}", strCount, strMaxCount );
			}
			
			PointGauge.Value = p.pointProgress;
			
			DefaultMsgBase.gameObject.SetActive( true );
			// The box tint depends on isModifyMessage. The input field is hidden on every refresh,
			// and InputDummy gets the same message as the display label.
			DefaultMsgBox.sprite.color = ( p.isModifyMessage == true ) ? SSColor.Convert( 232, 6, 128, 50 ) : SSColor.Convert( 130, 130, 130, 255 );
			DefaultMsg.text = p.message;
			InputMsg.gameObject.SetActive( false );
			InputDummy.text = p.message;
			
			string memberCount = p.memberCount.ToCommaSeparatedString();
			string memberMaxCount = p.memberMaxCount.ToCommaSeparatedString();
			MemberCount.text = string.Format( "[FFFF00]{0} [828282]/ {1}", memberCount, memberMaxCount );
			
			My.Refresh( p.myParams );

			// Rows are only added when length exceeds the pool. With a smaller length the extra
			// rows stay and are hidden unless refreshCallback returns parameters for them.
			if( List.Count < p.length )
			{
				CreateObjects( p, p.length );
			}
			
			for( int i = 0; i < List.Count; ++i )
			{
				FandomMemberObject member = List[i];
				member.gameObject.SetActive( false );
				
				FandomMemberObject.Params param = p.refreshCallback( i );
				if( param != null )
				{
					member.gameObject.SetActive( true );
					member.Refresh( param );
				}
			}
		}
		
		public float GetHeight( float intervalPosY )
		{
			int count = 0;
			foreach( FandomMemberObject member in List )
			{
				if( member.gameObject.activeSelf == true )
				{
					++count;
				}
			}
			
			// For example, 7 active rows at an interval of 90 give 630.
			return ( count * intervalPosY );
		}
		
		//---------------------------------------------------------
		private void CreateObjects( FandomMenuInfo.Params p, int count )
		{
			for( int i = lastCreateIndex; i < count; ++i )
			{
				GameObject prefab = GameObject.Instantiate( ObjectPrefab ) as GameObject;
				prefab.SetActive( false );
				
				prefab.name = i.ToString();
				prefab.transform.parent = ListBase.transform;
				prefab.transform.localScale = Vector3.one;
				// Rows stack downward: index 3 with intervalPosY 90 sits at y = -270.
				prefab.transform.localPosition = new Vector3( 0, i * -p.intervalPosY, 0 );
				prefab.transform.localRotation = Quaternion.identity;
				
				p.createCallback( i, prefab );
				
				FandomMemberObject obj = prefab.GetComponent<FandomMemberObject>();
				obj.SettingEvent( p.target );
				List.Add( obj );
			}
			
			// Stays equal to List.Count, so the next call starts at the first missing index.
			lastCreateIndex = count;
		}
	}
}
