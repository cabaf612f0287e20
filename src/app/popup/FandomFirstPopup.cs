/*
 * Shows a popup listing fandoms, either the full display list or search results, and lets the
 * player load more, search, open a fandom's join popup, or start creating one. OnBuild takes the
 * Expansion state from the param buffer, records how many list rows the layout already has, and
 * fills the list. OnUpdateValidation switches between All and Search mode as the input label
 * changes, then refills the list. UpdateList clones the first row to cover any shortfall,
 * registers the clones through SetItems, fills rows from FandomControl, hides leftover rows, and
 * resizes the background and drag area by 93 units per row. Outcomes from the join popup or the
 * create menu are copied into Result before Close.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app.popup
{
	public class FandomFirstPopup : Popup
	{
		/// <summary>
		/// Holds references to one list row's widgets. Rows placed in the inspector come in through
		/// Items, and rows cloned at runtime are added to Items by SetItems.
		/// </summary>
		[Serializable]
		public class Item
		{
			public UICache				Base;				// 基点となる窓口
			public UILabel				FandomName;			// ファンダム名
			public UILabel				Score;				// スコア
			public UICache				MemberCntBase;		// 所属人数ベース
			public UILabel				MemberCnt;			// 所属人数
			public UILabel				MemberCntMax;		// 所属人数最大数
			public UICache				EmblemBase;			// エンブレムベース
			public UITexture			Emblem;				// エンブレム
			public UICache				LvBase;				// レベル共通ベース
			public UILabel				Lv;					// レベル
		}

		public class Params : Popup.Params
		{
			public class Expansion
			{
				public FIND_TARGET		find;
			}

			public FandomFirstPopup.Params.Expansion	Ex;

			/// <summary>
			/// Creating Ex here means a fresh Params always carries a non-null Expansion for
			/// OnBuild to read.
			/// </summary>
			public Params()
			{
				Ex = new FandomFirstPopup.Params.Expansion();
			}
		}

		public class Result : Popup.Result
		{
			public Boolean		isCreate;
			public Boolean		isForce;
		}

		public enum FIND_TARGET
		{
			All		= 0,
			Search	= 1,
		}

		public UICache				ItemsBase;
		public List<Item>			Items;					// リストアイテム群
		public UICache				Empty;
		public UILabel				EmptyText;
		public UICache				Body;
		public UICache				BtnListMore;			// もっと見る
		public UILabel				BtnListMoreLabel;		// もっと見る
		public Single				BtnListMorePosY;
		public GameObject			ListEmpty;				// リストが空
		public UICache				Search;
		public UIInput				SearchInput;
		public UILabel				SearchInputText;
		public UILabel				SearchBtnText;
		public UICache				BtnSearch;
		public String				searchDefaultText;
		public String				searchText;
		public GameObject			BtnSearchEnable;
		public GameObject			BtnSearchDisable;
		public UILabel				BtnCreateText;
		public UILabel				BtnListText;

		/// <summary>
		/// Row count before any clones are made. UpdateList uses it as the baseline for its 93-unit
		/// layout offsets.
		/// </summary>
		private Int32				defaultItemListCnt;

		/// <summary>
		/// OnBuild replaces this with the caller's Expansion object, so later mode changes write
		/// into that same params object.
		/// </summary>
		FandomFirstPopup.Params.Expansion State = new FandomFirstPopup.Params.Expansion();

		/// <summary>
		/// Points at whichever FandomControl list UpdateList last refreshed. OnClickFandomList
		/// indexes it by the clicked row's name.
		/// </summary>
		private FastArray<FandomControl.GroupInfo>		fandomList;

		public FandomMenuCreate		Create;

		protected override void
		OnAwake()
		{
			useGUILayout = false;
			// Every label update runs the mode check. OnDestroy removes the handler.
			SearchInput.onUpdateLabel += OnUpdateValidation;
		}

		void
		OnDestroy()
		{
			SearchInput.onUpdateLabel -= OnUpdateValidation;
		}

		protected override void
		OnBuild()
		{
			// This must run before UpdateList, because the mode stored in State decides which list
			// is fetched.
			State = ((Params)this.ParamBuffer).Ex;

			// This is captured before UpdateList runs, because clones are appended to Items.
			defaultItemListCnt = Items.Count;

			UpdateList();

			// タイトル
			BtnCreateText.text		= LocaleControl.GetString( LocaleCodes.FANDOM_JOIN_POP_BTN_CREATE );
			BtnListText.text		= LocaleControl.GetString( LocaleCodes.FANDOM_JOIN_POP_BTN_LIST );

			// 検索窓のデフォルト値設定
			SearchInputText.text	= LocaleControl.GetString( LocaleCodes.FANDOM_FIRST_POP_SERCHE_MSG );
			SearchBtnText.text		= LocaleControl.GetString( LocaleCodes.FANDOM_FIRST_POP_SERCHE_BTN );
			// もっと見るテキスト
			BtnListMoreLabel.text	= LocaleControl.GetString( LocaleCodes.FANDOM_FIRST_POP_SERCHE_MORE );

			// Stores the trimmed placeholder text. OnUpdateValidation treats a label equal to it
			// as empty input.
			searchDefaultText		= SearchInputText.text.Trim();
		}

		private void
		OnUpdateValidation( UILabel lb )
		{
			var text = lb.text;

			// Blank or placeholder text selects All mode, and anything else selects Search mode.
			// The early returns skip rebuilding the list when the mode has not changed, so typing
			// more characters in Search mode does not refresh it.
			if ( String.IsNullOrEmpty( text.Trim() ) || text.Trim() == searchDefaultText )
			{
				if ( this.State.find == FIND_TARGET.All )
				{
					return;
				}
				this.State.find = FIND_TARGET.All;
				BtnSearchEnable.SetActive( false );
				BtnSearchDisable.SetActive( true );
			}
			else
			{
				if ( this.State.find == FIND_TARGET.Search )
				{
					return;
				}
				this.State.find = FIND_TARGET.Search;
				BtnSearchEnable.SetActive( true );
				BtnSearchDisable.SetActive( false );
			}
			UpdateList();
		}

		private void
		UpdateList()
		{
			// Refreshes the chosen FandomControl list and then reads it back. The rows below are
			// filled from that result.
			if ( this.State.find == FIND_TARGET.All )
			{
				FandomControl.UpdateDisplayList();
				fandomList = FandomControl.DisplayList;
			}
			else
			{
				FandomControl.UpdateDisplaySearchList();
				fandomList = FandomControl.DisplaySearchList;
			}

			// ファンダムの数
			Int32	groupCnt = fandomList.Count;
			// 項目の数
			Int32	itemCnt = Items.Count;

			// 背景非表示
			Body.gameObject.SetActive( false );
			Empty.gameObject.SetActive( false );

			// ファンダムの数が0?
			if ( groupCnt <= 0 )
			{
				// 空表示
				Empty.gameObject.SetActive( true );
				EmptyText.text = LocaleControl.GetString( LocaleCodes.FANDOM_FIRST_POP_LIST_EMPTY );
			}
			else
			{
				// 背景表示
				Body.gameObject.SetActive( true );
			}

			// 不足数を用意
			if ( groupCnt > itemCnt )
			{
				// Example: with 5 rows and 8 groups, rows 5, 6 and 7 are cloned from Items[0],
				// named "5", "6" and "7", and placed at y -465, -558 and -651. Items[0] must exist
				// for this to work.
				GameObject	itemList = ItemsBase.gameObject;
				GameObject	source = Items[0].Base.gameObject;
				GameObject	inst;
				Int32		x;

				for ( x = itemCnt ; x < groupCnt ; x++ )
				{
					// インスタンスを生成
					inst = NGUITools.AddChild( itemList, source );
					// 名前をインデックスに変更
					inst.name = x.ToString();
					// ポジションをずらす
					inst.transform.localPosition = new Vector3( 0, -93 * x, 0 );
				}

				#region パーツ情報のセットアップ
				// SetItems finds rows by their index names from itemCnt up to the child count.
				// Rows already under ItemsBase must therefore be named by index too.
				SetItems( itemList.transform, itemCnt );

				// Re-reads the count so the hiding loop below covers the new clones.
				itemCnt = Items.Count;
				#endregion 
			}

			// リストの設定を出す
			Int32		i;

			// Row i shows group i. Rows are never destroyed, so a shorter list only hides the
			// extra rows.
			for ( i = 0 ; i < groupCnt ; i++ )
			{
				Item		setting;
				FandomControl.GroupInfo	group = fandomList[i];

				setting					= Items[i];
				setting.Base.gameObject.SetActive( true );
				setting.FandomName.text	= group.Name;
				setting.Score.text		= group.AccrueExp.ToCommaSeparatedString();
				setting.MemberCnt.text	= group.CurrentMember.ToString();
				setting.MemberCntMax.text = String.Format( "/ {0}", group.MaxMember.ToString() );
				setting.Emblem.SetTexture(GroupControl.Find(FandomControl.SelectGroupID).EmblemImageDownloadPath);
				setting.Lv.text			= group.Level.ToString();
			}
			// 残りのゲームオブジェクトを非表示
			for ( ; i < itemCnt ; i++ )
			{
				Items[i].Base.gameObject.SetActive( false );
			}


			Vector3		btnPos = BtnListMore.transform.localPosition;
			Vector3		bglScale = Bg.transform.localScale;

			// Example: with 5 default rows and 8 groups, the more button moves down 279 units and
			// the background grows 279 units. With fewer groups both shift the other way.
			btnPos.y	= BtnListMorePosY + ( -93 * ( groupCnt - defaultItemListCnt ) );
			bglScale.y	= BgDefaultHeight + ( 93 * ( groupCnt - defaultItemListCnt ) );

			// The background height is never allowed below 590.
			bglScale.y = bglScale.y < 590 ? 590 : bglScale.y;

			BtnListMore.transform.localPosition = btnPos;
			Bg.transform.localScale		= bglScale;

			// The drag area is kept 50 units taller than the background.
			bglScale.y					= bglScale.y + 50;
			DraggableArea.transform.localScale = bglScale;
		}

		protected override Boolean
		OnClickOverride( GameObject go )
		{
			// Only the close button goes through the base handler. Every other click returns
			// false.
			if ( go == BtnXBase.gameObject )
			{
				return base.OnClickOverride( go );
			}
			else if ( go == BtnListMore.gameObject || go == BtnListMoreLabel.gameObject )
			{
			 	// もっと見るボタンを押した時
				SoundFx.Play( AssetControl.SOUND_SELECT );
				// Loads the next page for the current mode. OkEnd and Empty both refresh the list
				// and hide the more button, while any other result leaves the list unchanged.
				if ( this.State.find == FIND_TARGET.All )
				{
					LoadingIndicator.Active();
					FandomControl.GetList( true, FandomControl.SelectGroupID, rst =>
					{
						LoadingIndicator.Complete();
						switch ( rst )
						{
						case FandomControl.GET_LIST_RESULT.Ok :
							UpdateList();
							break;
						case FandomControl.GET_LIST_RESULT.OkEnd :
						case FandomControl.GET_LIST_RESULT.Empty :
							UpdateList();
							// もっと見るボタンを消す
							BtnListMore.gameObject.SetActive( false );
							break;
						default :
							break;
						}
					});
				}
				else
				{
					LoadingIndicator.Active();
					FandomControl.Search( true, FandomControl.SelectGroupID, searchText, rst =>
					{
						LoadingIndicator.Complete();
						switch ( rst )
						{
						case FandomControl.SEARCH_RESULT.Ok :
							UpdateList();
							break;
						case FandomControl.SEARCH_RESULT.OkEnd :
						case FandomControl.SEARCH_RESULT.Empty :
							UpdateList();
							// もっと見るボタンを消す
							BtnListMore.gameObject.SetActive( false );
							break;
						default :
							break;
						}
					});
				}
			 }
			else if ( go == BtnSearch.gameObject )
			{
				// 検索ボタンを押した時
		 		if ( this.State.find == FIND_TARGET.Search )
				{
					// The search runs only in Search mode, and only when the label differs from
					// the last submitted searchText. Pressing the button again with the same text
					// does nothing.
					SoundFx.Play( AssetControl.SOUND_SELECT );

					// ボタンが有効の場合
					if ( searchText != SearchInputText.text )
					{
						searchText = SearchInputText.text;
						LoadingIndicator.Active();
						FandomControl.Search( false, FandomControl.SelectGroupID, searchText, rst =>
						{
							LoadingIndicator.Complete();
							switch ( rst )
							{
							case FandomControl.SEARCH_RESULT.Ok :
								UpdateList();
								break;
							case FandomControl.SEARCH_RESULT.OkEnd :
								UpdateList();
								// もっと見るボタンを消す
								BtnListMore.gameObject.SetActive( false );
								break;
							case FandomControl.SEARCH_RESULT.Empty :
								// On an empty result, SearchMap is cleared before the list is
								// redrawn.
								FandomControl.SearchMap.Clear();
								UpdateList();
								// もっと見るボタンを消す
								BtnListMore.gameObject.SetActive( false );
								break;
							default :
								break;
							}
						});
					}
				}
			}
			return false;
		}

		private void
		OnClickFandomList( GameObject go )
		{
			SoundFx.Play( AssetControl.SOUND_SELECT );

			Int32	indx;

			// A row's name is its index, set when the row was cloned. That index selects the group
			// in fandomList.
			indx = Int32.Parse( go.name );

			Int64	fandomID = fandomList[indx].ObjectID;

			// The popup is hidden while the request runs. Each result branch later either shows it
			// again or closes it.
			this.Hide();

			// ファンダム情報の取得
			LoadingIndicator.Active();
			FandomControl.GetInformation( fandomID, (rst, info) =>
			{
				LoadingIndicator.Complete();

				switch ( rst )
				{
				case FandomControl.GET_INFORMATION_RESULT.Ok :
				{
					var param = new FandomJoinPopup.Params();

					param.icon				= LocaleControl.GetString( LocaleCodes.FANDOM_POP_ICON );
					param.title				= LocaleControl.GetString( LocaleCodes.FANDOM_POP_TITLE );
					param.fandomInfo		= info;

					Popup.Open( "Popup_Fandom_join", param,
						(pop, btn1) =>
					{
						// If the join popup reports isCreate, both flags are copied into this
						// popup's Result and it closes. Otherwise it reappears.
						var retBuf = (FandomJoinPopup.Result)btn1;
						if ( retBuf.isCreate )
						{
							var	result	= (FandomFirstPopup.Result)RetBuffer;
							result.isCreate	= retBuf.isCreate;
							result.isForce	= retBuf.isForce;
							Close();
						}
						else
						{
							Show();
						}
					});
				}
					break;

				case FandomControl.GET_INFORMATION_RESULT.NotExistFandom :
					Except_NotExistFandom();
					break;
				// Other results show the popup again.
				default :
					Show();
					break;
				}
			});
		}

		// 選択したファンダムが存在しなかった場合
		private void
		Except_NotExistFandom()
		{
			// The notice reuses this popup's icon and title. Dismissing the notice brings this
			// popup back.
			this.Hide();

			Popup.Params param = new Popup.Params();
			param.icon		= IconName;
			param.title		= TitleText;
			param.message	= LocaleControl.GetString( LocaleCodes.FANDOM_EXCEPT_NOT_EXIST_FANDOM_POP_MSG );
			param.btnOkText	= LocaleControl.GetString( LocaleCodes.FANDOM_EXCEPT_NOT_EXIST_FANDOM_POP_BTN1 );

			Popup.Open( "Popup_Notice_1Btn", param, ( pop, btn ) =>
			{
				this.Show();
			} );
		}

		private void
		OnList( GameObject go )
		{
			// Only plays the select sound.
			SoundFx.Play( AssetControl.SOUND_SELECT ); // SE
			// リストから探すを押した時
		}

		// 新規作成を押した時
		private void
		OnCreate( GameObject go )
		{
			SoundFx.Play( AssetControl.SOUND_SELECT );

			var	member	= FandomControl.MyFandom;

			// A null or invalid MyFandom opens the create menu. Otherwise the already-joined
			// notice is shown.
			if ( member == null ||
			     member == null || !member.IsValid
				 )
			{
				// 入っていない場合
				// ファンダム立ち上げメニューを立ち上げる
				var	result	= (Result)RetBuffer;
				this.Hide();
				// The callback writes both flags whatever the outcome. It then closes on a
				// successful creation or shows the popup again.
				Create.OnCreate( (isCreate,isForce) =>
				{
					result.isCreate = isCreate;
					result.isForce  = isForce;

					// 立ち上げ成功したらポップアップを閉じる
					if ( isCreate )
					{
						this.Close();
					}
					else
					{
						this.Show();
					}
				});
			}
			else
			{
				// 入っている場合
				AlreadyJoinFandom();
			}
		}

		// 既存ファンダムあり時に新規作成が押された場合
		private void
		AlreadyJoinFandom()
		{
			// Works like Except_NotExistFandom but with the already-joined message.
			this.Hide();

			Popup.Params param = new Popup.Params();
			param.icon		= IconName;
			param.title		= TitleText;
			param.message	= LocaleControl.GetString( LocaleCodes.FANDOM_EXCEPT_ALREADY_JOIN_FANDOM_POP_MSG );
			param.btnOkText	= LocaleControl.GetString( LocaleCodes.FANDOM_EXCEPT_ALREADY_JOIN_FANDOM_POP_BTN1 );

			Popup.Open( "Popup_Notice_1Btn", param, ( pop, btn ) =>
			{
				this.Show();
			} );
		}

		protected override Popup.Result
		AllocResultType()
		{
			// Supplies the Result type that OnClickFandomList and OnCreate cast RetBuffer to.
			return new Result();
		}

		/*
		 * リストアイテムのパーツをセットアップする
		 * targetList:		ターゲットリスト
		 * index:			行数
		 */
		private Int32
		SetItems( Transform targetList, Int32 index )
		{
			// Builds an Item for each child from index up to childCount, using fixed child paths.
			// If a path is missing, FindChild returns null and the GetComponent call that follows
			// throws. The returned value equals childCount, and UpdateList ignores it.
			Transform	targetItem;
			Transform	tf;

			// インデックスの行数まで設定
			for ( ; index < targetList.childCount ; index++ )
			{
				Item	info;

				targetItem	= targetList.FindChild( index.ToString() );
				info			= new Item();

				// 窓口
				tf			= targetItem;
				info.Base	= new UICache( tf );

				// ファンダム名
				tf		= targetItem.FindChild( "fandom_name" );
				info.FandomName	= tf.GetComponent<UILabel>();

				// スコア
				tf		= targetItem.FindChild( "score" );
				info.Score		= tf.GetComponent<UILabel>();

				// 所属人数ベース
				tf					= targetItem.FindChild( "member_count" );
				info.MemberCntBase	= new UICache( tf );

				// 所属人数
				tf				= tf.FindChild( "msg 2" );
				// Under member_count, "msg 2" holds the current count and "msg 1" holds the
				// maximum.
				info.MemberCnt	= tf.GetComponent<UILabel>();

				// 所属人数最大数
				tf				= targetItem.FindChild( "member_count/msg 1" );
				info.MemberCntMax	= tf.GetComponent<UILabel>();

				// エンブレムベース
				tf					= targetItem.FindChild( "emblem" );
				info.EmblemBase		= new UICache( tf );

				// エンブレム
				tf					= tf.FindChild( "texture" );
				info.Emblem			= tf.GetComponent<UITexture>();

				// レベル表示共通ベース
				tf					= targetItem.FindChild( "lv_mark" );
				info.LvBase			= new UICache( tf );

				// レベルラベル
				tf				= tf.FindChild( "msg 1" );
				info.Lv			= tf.GetComponent<UILabel>();

				// Appends the row, so Items follows child-name order only if the children are
				// numbered without gaps.
				Items.Add( info );
			}

			// インデックスごと増やしたものを返す
			return index;
		}
	}
}
