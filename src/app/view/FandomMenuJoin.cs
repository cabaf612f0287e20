/*
 * Shows the fandom join-request list or an empty message, chosen by isExist. Rows are instantiated
 * lazily from ObjectPrefab into a pool that only grows and are placed at fixed vertical intervals.
 * Each Refresh hides every row, then shows the rows that refreshCallback fills. GetHeight
 * multiplies the number of active rows by the given interval.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
	public class FandomMenuJoin : View
	{
		public class Params
		{
			public GameObject					target;
			public float						intervalPosY;
			
			public bool							isExist;
			public string						empty;
			public string						verify;
			public string						count;
			
			//-----
			public int							length;
			public Action<int, GameObject>		createCallback;
			public Func<int, FandomJoinMemberObject.Params>	refreshCallback;
		}
		
		public UICache						Empty;
		public UILabel						EmptyText;
		public UICache						Body;
		public UILabel						Verify;
		public UILabel						Count;
		
		public UICache						ListBase;
		public GameObject					ObjectPrefab;
		//---------------------------------------------------------
		
		private List<FandomJoinMemberObject>	List;
		/// <summary>
		/// Index of the next row to create; kept equal to the pool size.
		/// </summary>
		private int								lastCreateIndex;
		
		private void Awake()
		{
			List = new List<FandomJoinMemberObject>();
		}
		
		public void Refresh( FandomMenuJoin.Params p )
		{
			Body.gameObject.SetActive( false );
			Empty.gameObject.SetActive( false );
			
			if( p.isExist == true )
			{
				Body.gameObject.SetActive( true );
				
				Verify.text = p.verify;
				Count.text = p.count;
				
				// The pool is built and updated only while the body is shown; with isExist false,
				// the rows keep whatever state they had.
				if( List.Count < p.length )
				{
					CreateObjects( p, p.length );
				}
				
				for( int i = 0; i < List.Count; ++i )
				{
					FandomJoinMemberObject member = List[i];
					member.gameObject.SetActive( false );
					
					FandomJoinMemberObject.Params param = p.refreshCallback( i );
					if( param != null )
					{
						member.gameObject.SetActive( true );
						member.Refresh( param );
					}
				}
			}
			else
			{
				Empty.gameObject.SetActive( true );
				EmptyText.text = p.empty;
			}
		}
		
		public float GetHeight( float intervalPosY )
		{
			int count = 0;
			foreach( FandomJoinMemberObject member in List )
			{
				if( member.gameObject.activeSelf == true )
				{
					++count;
				}
			}
			
			return ( count * intervalPosY );
		}
		
		//---------------------------------------------------------
		private void CreateObjects( FandomMenuJoin.Params p, int count )
		{
			for( int i = lastCreateIndex; i < count; ++i )
			{
				GameObject prefab = GameObject.Instantiate( ObjectPrefab ) as GameObject;
				prefab.SetActive( false );
				
				prefab.name = i.ToString();
				prefab.transform.parent = ListBase.transform;
				prefab.transform.localScale = Vector3.one;
				// Row i sits at y = -i * intervalPosY; for example, row 2 at an interval of 90
				// sits at -180.
				prefab.transform.localPosition = new Vector3( 0, i * -p.intervalPosY, 0 );
				prefab.transform.localRotation = Quaternion.identity;
				
				// createCallback sees the object before SettingEvent wires it to target and before
				// it joins the pool.
				p.createCallback( i, prefab );
				
				FandomJoinMemberObject obj = prefab.GetComponent<FandomJoinMemberObject>();
				obj.SettingEvent( p.target );
				List.Add( obj );
			}
			
			lastCreateIndex = count;
		}
	}
}
