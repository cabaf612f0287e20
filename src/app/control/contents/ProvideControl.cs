using System.Collections.Generic;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.client;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.type;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

#pragma warning disable 0168
#pragma warning disable 1591

namespace com.quaretra.superstar.app.control.contents
{
	/// <summary>
	/// Static collector for one reward session: Open creates the lists, the Add methods total
	/// rewards into them, and Open(callback) shows them as a chain of popups before invoking the
	/// callback.
	/// </summary>
	public class ProvideControl
	{
		public enum TYPE
		{
			  Card
			, Cash
			, Gold
			, Ticket
			, NicknameChanger
			, All
		}
		private const string CLASSNAME = "ProvideControl";
		public static bool IsOpened { get; private set; }
		public static void Open()
		{
			// Close first so a second Open discards any earlier session instead of mixing its
			// rewards into this one.
			Close();

			IsOpened = true;

			CardPack = new LinkedList<CardRaw>();
			CardSheet = new LinkedList<CardRaw>();
			ViewList = new LinkedList<Params>();
		}
		/// <summary>
		/// Resets totals and empties the lists but keeps the session open; when not opened it does
		/// nothing, since the lists are null then.
		/// </summary>
		public static void Clear()
		{
			if (IsOpened) {

				CardPack.Clear();
				CardSheet.Clear();
				CardInventoryExpand = 0;
				Cash = 0;
				Gold = 0;
				BonusGold = 0;
				SpecialGem = 0;
				Ticket = 0;
				NicknameChanger = 0;
				ViewList.Clear();
			}
		}
		/// <summary>
		/// After Close the lists are null, so the Add methods must not be called until Open runs
		/// again.
		/// </summary>
		public static void Close()
		{
			if (IsOpened) {

				IsOpened = false;

				CardPack = null;
				CardSheet = null;
				ViewList = null;
			}
		}
		/// <summary>
		/// Read-only wrapper over one RecentProvide; each property reads straight through to the
		/// wrapped object.
		/// </summary>
		public class Provide
		{
			private com.quaretra.superstar.client.model.account.RecentProvide Account;
			public Provide( com.quaretra.superstar.client.model.account.RecentProvide account )
			{
				Account = account;
			}
			public string Tag
			{
				get { return Account.tag; }
			}
			public ItemCategory ItemType
			{
				get { return Account.item; }
			}
			public int Quantity
			{
				get { return Account.quantity; }
			}
			public JArray Context
			{
				get { return Account.context; }
			}
			/// <summary>
			/// Returns the Cards object of a particular Character.
			/// </summary>
			/// <returns>The card.</returns>
			public List<com.quaretra.superstar.client.model.account.Card> ToCard()
			{
				// Context에 컨텐츠가 없을때는 return null.
				if(Context == null || Context.Count == 0)
					return null;

				// Deserializes the whole context array as Card objects; a null or empty context
				// returns null rather than an empty list.
				return Context.ToObject<List<com.quaretra.superstar.client.model.account.Card>>();
			}

			public override string ToString( )
			{
				return JsonConvert.SerializeObject( this, Formatting.Indented ).ToString();
			}
		}
		/// <summary>
		/// Creates the list.
		/// </summary>
		/// <returns>The list.</returns>
		/// <param name="list">List.</param>
		public static List<Provide> CreateList( List<com.quaretra.superstar.client.model.account.RecentProvide> list )
		{
			// 보상 셋팅.
			if( list != null )
			{
				// A null input list yields null, not an empty list, so callers must check for
				// null.
				List<Provide> provideList = new List<Provide>();

				foreach( com.quaretra.superstar.client.model.account.RecentProvide rProvide in list )
				{
					Provide provide = new Provide( rProvide );

					provideList.Add( provide );
				}

				return provideList;
			}
			return null;
		}
		/// <summary>
		/// 카드팩 정보를 보관하는 구조체
		/// </summary>
		public class CardRaw
		{
			public CardRaw()
			{
			}

			/// <summary>
			/// 실제 보상 카드
			/// </summary>
			public InventoryControl.CardItem[] CardItems { get; set; }
			/// <summary>
			/// 량산형 카드팩의 종류
			/// </summary>
			public ItemCategory ItemType { get; set; }
			/// <summary>
			/// 량산형 카드팩 이펙트에 사용될 카드팩의 Sprite Index
			/// </summary>
			public int PackSpriteIndex { get; set; }
		}
		/// <summary>
		/// 보상 파라미터
		/// </summary>
		public class Params
		{
			/// <summary>
			/// subscribeType defaults to -1 and subscribeText to null; only OpenGold passes these
			/// on to its popup.
			/// </summary>
			public Params( TYPE type, string icon, string title, string btnOkText, string message = null, int subscribeType = -1, string subscribeText = null )
			{
				this.icon   = icon;
				this.title  = title;
				this.message = message;
				this.btnOkText = btnOkText;
				this.type   = type;
				this.subscribeType  = subscribeType;
				this.subscribeText   = subscribeText;
			}
			public TYPE type ;
			public string icon ;       
			public string title ;      
			public string message;
			public string btnOkText;
			public int subscribeType;
			public string subscribeText;
		}
		/// <summary>
		/// 카드 데이터 리스트
		/// </summary>
		public static LinkedList<CardRaw> CardPack { get; private set; }
		/// <summary>
		/// 카드 데이터 리스트
		/// </summary>
		public static LinkedList<CardRaw> CardSheet { get; private set; }
		/// <summary>
		/// 인벤토리 확장 가격
		/// </summary>
		public static int CardInventoryExpand { get; private set; }
		/// <summary>
		/// 캐쉬 수집 짐계
		/// </summary>
		public static int Cash { get; private set; }
		/// <summary>
		/// 골드 수집 합계
		/// </summary>
		public static int Gold { get; private set; }
		/// <summary>
		/// 보너스 골드 수집 합계
		/// </summary>
		public static int BonusGold { get; private set; }
		/// <summary>
		/// 스페셜 잼 수집 합계
		/// </summary>
		public static int SpecialGem { get; private set; }
		/// <summary>
		/// 이어폰 수집 합계
		/// </summary>
		public static int Ticket { get; private set; }
		/// <summary>
		/// 닉네임 변경권 수집 합계
		/// </summary>
		public static int NicknameChanger { get; private set; }
		/// <summary>
		/// 카드 리스트에 카드 추가
		/// </summary>
		/// <param name="raw"></param>
		static void ExtractCardSheet( ProvideControl.CardRaw raw )
		{
			// 카드 리스트가 비었는지 확인
			LinkedListNode<CardRaw> _Node = CardSheet.First;
			// Every extracted card is merged into the first CardSheet node, so CardSheet holds at
			// most one node and it grows with each call.
			List<InventoryControl.CardItem> _CardItem = new List<InventoryControl.CardItem>();

			if( _Node != null )
			{
				// 지금까지 보상받은 카드를 카드리스트에 추가
				_CardItem.AddRange( _Node.Value.CardItems );
			}
			else
			{
				// 리스트에 지금까지 보상받은 카드가 하나도 없을 경우 CardSheet 객체에 현재 추출한 카드를 먼저 집어 넣는다.
				CardSheet.AddFirst( raw );
			}

			//카드 리스트에 카드를 추가
			_CardItem.AddRange( raw.CardItems );
			// When the sheet was empty, raw itself became the first node, so this writes raw's own
			// cards back onto it; otherwise the earlier cards come first and raw's cards are
			// appended.
			CardSheet.First.Value.CardItems = _CardItem.ToArray( );
		}
		public static void AddCardInventoryExpand( int expand)
		{
			CardInventoryExpand += expand;
		}
		/// <summary>
		/// 캐쉬 수집 + 짐계
		/// </summary>
		/// <param name="cash">Cash.</param>
		public static void AddCash( int cash )
		{
			Cash += cash;
		}
		/// <summary>
		/// 골드 수집 + 짐계
		/// </summary>
		/// <param name="gold">Gold.</param>
		public static void AddGold( int gold )
		{
			Gold += gold;
		}
		/// <summary>
		/// 보너스 골드 설정
		/// </summary>
		/// <param name="gold">Gold.</param>
		public static void AddBonusGold( int gold )
		{
			// Unlike the other Add methods this overwrites the value, so only the last bonus
			// reported counts.
			BonusGold = gold;
		}
		/// <summary>
		/// 스페셜 잼 수집 + 짐계
		/// </summary>
		/// <param name="specialGem">Special gem.</param>
		public static void AddSpecialGem( int specialGem )
		{
			SpecialGem += specialGem;
		}
		/// <summary>
		/// 이어폰 수집 + 짐계
		/// </summary>
		/// <param name="ticket">Ticket.</param>
		public static void AddTicket( int ticket )
		{
			Ticket += ticket;
		}
		/// <summary>
		/// 닉네임 변경권 수집 + 짐계
		/// </summary>
		/// <param name="nicknameChanger">Nickname changer.</param>
		public static void AddNicknameChanger( int nicknameChanger )
		{
			NicknameChanger += nicknameChanger;
		}
		/// <summary>
		/// 일반 카드팩 보상 카드 로딩 및 보상 카드 추가
		/// </summary>
		/// <param name="provide">Provide.</param>
		static void AddCardPack_Normal( Provide provide )
		{
			InventoryControl.CardItem[] _CardItem = InventoryControl.AddCards( provide );
			if( _CardItem != null && 0 < _CardItem.Length )
			{
				CardRaw _CardRaw = new CardRaw( );
				_CardRaw.CardItems = _CardItem;
				_CardRaw.ItemType = provide.ItemType;
				_CardRaw.PackSpriteIndex = -1;
				// Only pack sizes 1, 10 and 30 get a pack sprite (0, 1, 2); any other quantity
				// leaves -1 and the cards go to the shared sheet instead of the pack list.
				switch(provide.Quantity)
				{
				case 1: 
					_CardRaw.PackSpriteIndex = 0;
					break;
				case 10: 
					_CardRaw.PackSpriteIndex = 1;
					break;
				case 30: 
					_CardRaw.PackSpriteIndex = 2;
					break;
				}
				if(_CardRaw.PackSpriteIndex != -1)
				{
					CardPack.AddLast( _CardRaw );			// 량산형 카드팩에 담기
				}
				else
				{
					ExtractCardSheet( _CardRaw );			// 일반 카드에 추가
				}
			}
		}
		/// <summary>
		/// 프리미엄 카드팩 보상 카드 로딩 및 보상 카드 추가
		/// </summary>
		/// <param name="provide">Provide.</param>
		static void AddCardPack_Premium( Provide provide )
		{
			InventoryControl.CardItem[] _CardItem = InventoryControl.AddCards( provide );
			if( _CardItem != null && 0 < _CardItem.Length )
			{
				CardRaw _CardRaw = new CardRaw( );
				_CardRaw.CardItems = _CardItem;
				_CardRaw.ItemType = provide.ItemType;
				_CardRaw.PackSpriteIndex = -1;
				// Premium packs use sprites 3, 4 and 5 for sizes 1, 10 and 30; other sizes fall
				// through to the sheet as with normal packs.
				switch(provide.Quantity)
				{
				case 1: 
					_CardRaw.PackSpriteIndex = 3;
					break;
				case 10: 
					_CardRaw.PackSpriteIndex = 4;
					break;
				case 30: 
					_CardRaw.PackSpriteIndex = 5;
					break;
				}
				if(_CardRaw.PackSpriteIndex != -1)
				{
					CardPack.AddLast( _CardRaw );			// 량산형 카드팩에 담기
				}
				else
				{
					ExtractCardSheet( _CardRaw );			// 일반 카드에 추가
				}
			}
		}
		/// <summary>
		/// 입문자 카드팩 보상 카드 로딩 및 보상 카드 추가
		/// </summary>
		/// <param name="provide">Provide.</param>
		static void AddCardPack_Beginner( Provide provide )
		{
			InventoryControl.CardItem[] _CardItem = InventoryControl.AddCards( provide );
			if( _CardItem != null && 0 < _CardItem.Length )
			{
				CardRaw _CardRaw = new CardRaw( );
				_CardRaw.CardItems = _CardItem;
				_CardRaw.ItemType = provide.ItemType;
				// Beginner packs always use sprite 6 and are always shown as a pack, whatever
				// their quantity.
				_CardRaw.PackSpriteIndex = 6;
				CardPack.AddLast( _CardRaw );
			}
		}
		static void AddCardPack_Special( Provide provide )
		{
			InventoryControl.CardItem[] _CardItem = InventoryControl.AddCards( provide );
			if( _CardItem != null && 0 < _CardItem.Length )
			{
				// Special packs never get a pack sprite; their cards always join the shared sheet.
				ExtractCardSheet( new CardRaw( ){ CardItems = _CardItem, ItemType = provide.ItemType, PackSpriteIndex = -1 } );
			}
		}
		/// <summary>
		/// 보상 설정
		/// </summary>
		/// <param name="provide">Provide.</param>
		public static void AddReward( Provide provide )
		{
			// The super pack, music clear and subscribe cases add nothing here, and categories not
			// listed are ignored too.
			switch(provide.ItemType)
			{
			case ItemCategory.CARD_PACK_NORMAL:
				AddCardPack_Normal( provide );				break;
			case ItemCategory.CARD_PACK_PREMIUM:
				AddCardPack_Premium( provide );				break;
			case ItemCategory.CARD_PACK_BEGINNER:
				AddCardPack_Beginner( provide );			break;
			case ItemCategory.CARD_PACK_SUPER:
				break;
			case ItemCategory.CARD_PACK_SPECIAL:
				AddCardPack_Special( provide );				break;
			case ItemCategory.CARD_INVENTORY_EXPAND:
				AddCardInventoryExpand( provide.Quantity ); break;
			case ItemCategory.DIAMOND:
				AddCash( provide.Quantity );				break;
			case ItemCategory.RHYTHM_POINT:
				AddGold( provide.Quantity );				break;
			case ItemCategory.HEADPHONE:
				AddTicket( provide.Quantity );				break;
			case ItemCategory.NICKNAME_CHANGER:
				AddNicknameChanger( provide.Quantity );		break;
			case ItemCategory.MUSIC_CLEAR:
				break;
			case ItemCategory.SUBSCRIBE:				break;
			}
		}
		public static void AddRewards( List<Provide> list )
		{
			if( list != null )
			{
				foreach( Provide provide in list )
				{
					AddReward( provide );
				}
			}
		}
		/// <summary>
		/// 클리어 후 보상 관련 정보
		/// </summary>
		/// <value>The view list.</value>
		public static LinkedList<Params> ViewList { get; private set; }
		public static void AddParams( Params p )
		{
			// TYPE.All expands into one entry per concrete type from Card up to but not including
			// All, in enum order. This relies on All staying the last enum member.
			if( p.type == TYPE.All )
			{
				for ( TYPE type = TYPE.Card ; type < TYPE.All ; ++type )
				{
					ViewList.AddLast( new Params( type, p.icon, p.title, p.btnOkText, p.message, p.subscribeType, p.subscribeText) );
				}
			}
			else
				ViewList.AddLast( p );
		}
		/// <summary>
		/// 보상 내용 출력
		/// 완료후 리셋
		/// </summary>
		public static void Open( System.Action callback)
		{
			// The callback is kept in a static field, so a second Open before the chain finishes
			// replaces the first callback.
			Callback = callback;

			// 메시지 체크
			if( Client.IsNewMessage == true )
			{
				LoadingIndicator.Active();
				// The popups open only if the message list loads with a success result; on any
				// other result the chain never starts and the callback is not invoked.
				MessageControl.GetMessageList(true, ( MessageControl.GET_MESSAGE_LIST_RESULT result) =>
				{
					LoadingIndicator.Complete();
					
					if( result == MessageControl.GET_MESSAGE_LIST_RESULT.Ok )
					{
						OpenPopup();
					}
				});
			}
			else
			{
				OpenPopup();
			}
		}
		
		/// <summary>
		/// Shows the first ViewList entry. Each handler removes that entry when done and calls back
		/// here, so the chain walks the queue until it is empty and then runs the callback.
		/// </summary>
		static void OpenPopup()
		{
			// 다음 팝업 open
			if( ViewList != null && 0 < ViewList.Count )
			{
				Params _Params = ViewList.First.Value;
				
				switch(_Params.type)
				{
				case TYPE.Card:
					OpenCard( _Params); 
					break;
				case TYPE.Cash:
					OpenCash( ViewList.First.Value);
					break;
				case TYPE.Gold:
					OpenGold( ViewList.First.Value);
					break;
				case TYPE.Ticket:
					OpenTicket( ViewList.First.Value); 
					break;
				case TYPE.NicknameChanger:
					OpenNicknameChanger( ViewList.First.Value); 
					break;
				}
			}
			else
			{
				// 종료후 콜백 실행
				if( Callback != null )
					Callback( );
			}
		}
		
		/// <summary>
		/// 카드 보상 팝업 
		/// </summary>
		/// <param name="info">뷰정보</param>
		/// <param name="isEndCardPack">량산형 보상 카드 팝업이 완료 되었는지</param>
		/// <param name="isEndCardSheet">일반 보상 카드 팝업이 완료 되었는지</param>
		static void OpenCard(Params info, bool isEndCardPack = false, bool isEndCardSheet = false)
		{
			// Packs are shown first, then the sheet; the two flags stop either phase from starting
			// again once its nodes are used up.
			if( CardPack != null && 0 < CardPack.Count && isEndCardPack == false )
			{
				OpenCardPack( info, CardPack.First );
			}
			else if( CardSheet != null && 0 < CardSheet.Count && isEndCardSheet == false )
			{
				OpenCardSheet( info, CardSheet.First );		// 일반아이콘으로 출력
			}
			else
			{
				// 보상 카드는 다 끝났다.
				if( MessageControl.IsNewInventoryFullMessage )
				{
					// 카드가 가득 찼으면 출력
					Popup.Params _Params = new Popup.Params();
					_Params.icon = LocaleControl.GetString(LocaleCodes.REWARD_INVEN_FULL_POP_ICON);
					_Params.title = LocaleControl.GetString(LocaleCodes.REWARD_INVEN_FULL_POP_TITLE);
					_Params.message = LocaleControl.GetString(LocaleCodes.REWARD_INVEN_FULL_POP_MSG);
					_Params.btnOkText = LocaleControl.GetString(LocaleCodes.REWARD_INVEN_FULL_POP_BTN1);// '확인';
					_Params.texture = InventoryControl.InvenFullTexture;
					_Params.textureMakePixelPerfect = true;
					Popup.Open("Popup_Card_Full", _Params, delegate(Popup pop2, Popup.Result btn2) { 

						MessageControl.IsNewInventoryFullMessage = false;
						// The Card entry is removed only once the last card popup has been closed.
						ViewList.RemoveFirst( );
						OpenPopup();
					} );
				}
				else
				{
					ViewList.RemoveFirst( );
					OpenPopup();
				}
			}
		}
		/// <summary>
		/// 카드팩 출력 함수
		/// </summary>
		/// <param name="info"></param>
		/// <param name="node"></param>
		static void OpenCardPack(Params info, LinkedListNode<CardRaw> node)
		{
			//다음 보상 카드 출력.
			if( node != null )
			{
				CardRaw _CardRaw = node.Value;
				List<WWWFile.DownloadPath> _DownloadPath = new List<WWWFile.DownloadPath>();
				List<CardObject.Params> _CardObjectParam = new List<CardObject.Params>();
				foreach( InventoryControl.CardItem _CardItem in _CardRaw.CardItems )
				{
					_CardItem.ExtractPath( _DownloadPath );
					_CardObjectParam.Add( ViewControl.GetCardViewData( CardControl.SIZE.Large, _CardItem ) );
				}
				LoadingIndicator.Active( );
				AssetControl.PreloadTexture( _DownloadPath, ( ) =>
				{
					LoadingIndicator.Complete();

					CardGetPopup.Params _Params = new CardGetPopup.Params();
					_Params.icon = info.icon;
					_Params.title = info.title;
					_Params.btnOkText = info.btnOkText;
					_Params.cardParams = _CardObjectParam.ToArray();
					_Params.itemType = _CardRaw.ItemType;
					_Params.packSpriteIndex = _CardRaw.PackSpriteIndex;
					Popup.Open("Popup_Card_Get", _Params, delegate(Popup pop, Popup.Result btn1) {

						CardGetPopup.Result _Result = btn1 as CardGetPopup.Result;
						// Accepting equip runs auto-equip before moving on, so the next pack waits
						// until equipping has finished.
						if( _Result.isEquip == true )
						{
							CardAutoEquip( _CardRaw.CardItems, ( ) => {

								OpenCardPack( info, node.Next );
							});
						}
						else
						{
							OpenCardPack( info, node.Next );
						}
					} );
				});
			}
			else
			{
				OpenCard(info, true, false);
			}
		}
		/// <summary>
		/// 보상 카드 중 더 좋은 카드를 자동 장착 하는 루틴
		/// </summary>
		/// <param name="cardItems"></param>
		/// <param name="callback"></param>
		static void CardAutoEquip(InventoryControl.CardItem[] cardItems, System.Action callback)
		{
			// 같은 아티스트 카드가 여러장 들어 올 경우 그 중 가장 스텟이 높은 카드를 선택 하는 루틴.
			FastArray<InventoryControl.CardItem> _CardItems = new FastArray<InventoryControl.CardItem>(cardItems.Length);
			// Keeps one card per artist, the one with the higher StatSummary. On a tie the card
			// seen first stays. Example: stats 50, 70, 60 for one artist keep 70.
			for( int i =0 ; i < cardItems.Length ; ++i )
			{
				InventoryControl.CardItem _CardItem = cardItems[i];
				InventoryControl.CardItem _SameCardItem = null;
				for( int n = 0 ; n < _CardItems.Count ; ++n )
				{
					if( _CardItems[n].Card.ArtistCode == _CardItem.Card.ArtistCode )
					{
						_SameCardItem = _CardItems[n];
						break;
					}
				}
				// 같은 아티스트 카드가 없을 경우 목록에 담기
				if( _SameCardItem == null )
				{
					_CardItems.Add(_CardItem);
				}
				else
				{
					// 같은 아티스트 카드가 있을 경우 능력치를 비교
					if( _SameCardItem.StatSummary < _CardItem.StatSummary )
					{
						_CardItems.Remove( _SameCardItem );
						_CardItems.Add( _CardItem );
					}
				}
			}
			// 리스트에 가장 능력치가 높은 카트만 남아 있으로 장착 가능을 체크.
			List<InventoryControl.CardItem> _CheckEquipCards = new List<InventoryControl.CardItem>();
			for( int i = 0 ; i <_CardItems.Count ; ++i )
			{
				InventoryControl.CardItem _CardItem = _CardItems[i];
				// Of the chosen cards, only those the inventory judges better are equipped.
				if( InventoryControl.IsBetterCard(_CardItem ) ) {
					_CheckEquipCards.Add(_CardItem);
				}
			}
			// 장착 가능한 카드가 있으면 자동 장착
			if( 0 < _CheckEquipCards.Count )
			{
				LoadingIndicator.Active( );
				// The callback runs whatever the equip result is, so the popup chain always goes
				// on.
				InventoryControl.MulitEquip( _CheckEquipCards.ToArray(), ( InventoryControl.MULTI_EQUIP_RESULT result ) =>
				{
					LoadingIndicator.Complete();
					if( callback != null )
						callback.Invoke();
				});
			}
			else
			{
				if( callback != null )
					callback.Invoke();
			}
		}
		
		/// <summary>
		/// 랜덤한 카드를 보상으로 받았을 때 출력.
		/// </summary>
		/// <param name="info">Info.</param>
		/// <param name="node">Node.</param>
		static void OpenCardSheet(Params info, LinkedListNode<CardRaw> node)
		{
			//다음 보상 카드 출력.
			if( node != null )
			{
				CardRaw _CardRaw = node.Value;
				List<WWWFile.DownloadPath> _DownloadPath = new List<WWWFile.DownloadPath>();
				List<CardObject.Params> _CardObjectParam = new List<CardObject.Params>();
				foreach( InventoryControl.CardItem _CardItem in _CardRaw.CardItems )
				{
					_CardItem.ExtractPath( _DownloadPath );
					_CardObjectParam.Add( ViewControl.GetCardViewData( CardControl.SIZE.Large, _CardItem ) );
				}
				LoadingIndicator.Active( );
				AssetControl.PreloadTexture( _DownloadPath, ( ) =>
				{
					LoadingIndicator.Complete();
					
					CardGetPopup.Params _Params = new CardGetPopup.Params();
					_Params.icon = info.icon;
					_Params.title = info.title;
					_Params.btnOkText = info.btnOkText;
					_Params.cardParams = _CardObjectParam.ToArray();
					_Params.itemType = _CardRaw.ItemType;
					_Params.packSpriteIndex = _CardRaw.PackSpriteIndex;
					Popup.Open("Popup_Card_Get", _Params, delegate(Popup pop, Popup.Result btn1) {
						
						CardGetPopup.Result _Result = btn1 as CardGetPopup.Result;
						if( _Result.isEquip == true )
						{
							CardAutoEquip( _CardRaw.CardItems, ( ) => {
								
								OpenCardSheet( info, node.Next );
							});
						}
						else
						{
							OpenCardSheet( info, node.Next );
						}
					} );
				});
			}
			else
			{
				OpenCard(info, true, true );
			}
		}
		static void OpenCash( Params info)
		{
			if( 0 < Cash )
			{
				RewardPopup.Params _Params = new RewardPopup.Params();
				_Params.icon = info.icon;
				_Params.title = info.title;
				_Params.btnOkText = info.btnOkText;
				
				_Params.reward = info.type;
				_Params.cash = Cash;
				
				Popup.Open("Popup_Reward", _Params, delegate(Popup pop, Popup.Result btn) {
					
					// Diamonds are added to the user only when the popup is closed, not when the
					// reward was collected.
					UserControl.Diamond += Cash;
					ViewList.RemoveFirst( );
					OpenPopup();
				});
			}
			else
			{
				ViewList.RemoveFirst( );
				OpenPopup();
			}
		}
		
		static void OpenGold( Params info)
		{
			// 튜토리얼 중에는 팝업 보류
			if( TutorialControl.IsCompleted == false )
			{
				ViewList.RemoveFirst( );
				OpenPopup();
				return;
			}

			// The popup shows Gold and BonusGold apart but credits their sum. Example: 100 plus 20
			// adds 120.
			int gold = Gold + BonusGold;
			if( 0 < gold )
			{
				RewardPopup.Params _Params = new RewardPopup.Params();
				_Params.icon = info.icon;
				_Params.title = info.title;
				_Params.btnOkText = info.btnOkText;
				
				_Params.reward = info.type;
				_Params.gold = Gold;
				_Params.bonusGold = BonusGold;
				_Params.subscribeType = info.subscribeType;
				_Params.subscribeText = info.subscribeText;
				Popup.Open("Popup_Reward", _Params, delegate(Popup pop, Popup.Result btn) {
					
					UserControl.RhythmPoint += gold;
					ViewList.RemoveFirst( );
					OpenPopup();
				});
			}
			else
			{
				ViewList.RemoveFirst( );
				OpenPopup();
			}
		}
		static void OpenTicket( Params info)
		{
			if( 0 < Ticket )
			{
				RewardPopup.Params _Params = new RewardPopup.Params();
				_Params.icon = info.icon;
				_Params.title = info.title;
				_Params.btnOkText = info.btnOkText;
				
				_Params.reward = info.type;
				_Params.ticket = Ticket;
				Popup.Open("Popup_Reward", _Params, delegate(Popup pop, Popup.Result btn) {
					
					UserControl.Headphone += Ticket;
					ViewList.RemoveFirst( );
					OpenPopup();
				});
			}
			else
			{
				ViewList.RemoveFirst( );
				OpenPopup();
			}
		}
		static void OpenNicknameChanger( Params info)
		{
			if( 0 < NicknameChanger )
			{
				Popup.Params _Params = new Popup.Params();
				_Params.icon = info.icon;
				_Params.title = info.title;
				_Params.btnOkText = info.btnOkText;
				
				if( string.IsNullOrEmpty( info.message ) == false )
				{
					// The message is used as a format string, with the count filling placeholder
					// {0}.
					_Params.message = string.Format( info.message, NicknameChanger );
				}
				Popup.Open("Popup_Notice_1Btn", _Params, delegate(Popup pop, Popup.Result btn) {
					
					UserControl.NicknameChanger += NicknameChanger;
					ViewList.RemoveFirst( );
					OpenPopup();
				});
			}
			else
			{
				ViewList.RemoveFirst( );
				OpenPopup();
			}
		}
		static System.Action Callback = null;
	}
}
