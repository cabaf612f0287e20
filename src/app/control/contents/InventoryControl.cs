/*
 * Keeps the player's card inventory in memory and syncs it with the server. Open builds a card map
 * from stored account cards, then a group map whose items each collect their equipped cards. The
 * group map is then filtered into an ordered display list. Players-prefs keys record which card
 * IDs the client has already seen, and cards missing from that record get a new mark. Remote
 * commands (equip, unequip, intensify, sell) change the maps only inside their success callbacks,
 * and then notify observers through view events. All state is static and is null until Open runs.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using WWWFileState = WWWFile.FileState;
using UnityEngine;
using com.quaretra.superstar.app.control.based;
using dataAccount = com.quaretra.superstar.client.model.account;
using dataType = com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.app.util;
using com.quaretra.superstar.client.model.type;
using network = com.quaretra.superstar.client.Client;

namespace com.quaretra.superstar.app.control.contents
{
	public static class InventoryControl
	{
		#region DEFINE_STATIC_ATTRS
		private const string CLASSNAME = "InventoryControl";
		#endregion
		
		#region LOAD_TEXTURE_STATIC

		/// <summary>
		/// Shared inventory textures, filled by LoadTextures and released by UnloadTextures; each
		/// is null before loading or after unloading.
		/// </summary>
		public static Texture2D InvenFullTexture = null;

		public static Texture2D EquipMarkTexture = null;
		public static Texture2D MaterialMarkTexture = null;
		public static Texture2D NewMarkTexture = null;
		
		/// <summary>
		/// Indexed by ThemeLevel - 1 in CardItem.ThemeValue and GroupItem.BonusCheck, so it needs
		/// at least MaxThemeLevel entries for every level those checks allow.
		/// </summary>
		public static List<int> ThemeAbilityValues = new List<int>();
		
		/// <summary>
		/// Limits and tuning values are assigned from outside this class; the tier math below
		/// divides by MaxRCardTierRange and BonusCheck divides by member count, so they must be set
		/// before use.
		/// </summary>
		public static int MaxCardLevel {get; set;}
		public static int MaxRCardLevel {get; set;}
		public static int MaxThemeLevel {get; set;}
		public static int MaxCardScore {get; set;}
		public static int MaxCardEnergy {get; set;}
		public static int MinRCardScore {get; set;}
		public static int MaxRCardScore {get; set;}
		public static int MaxRCardTierRange {get; set;}
		public static int MaxMaterial {get; set;}
		
		public static int Intensify_Percent_1 {get; set;}
		public static int Intensify_Percent_2 {get; set;}
		public static int Intensify_Percent_3 {get; set;}
		public static int Intensify_Percent_4 {get; set;}
		
		public static void LoadTextures()
		{
			InvenFullTexture = Resources.Load<Texture2D>("Texture/Inventory/inven_full");
			
			EquipMarkTexture = Resources.Load<Texture2D>("Texture/Inventory/check_equip");
			MaterialMarkTexture = Resources.Load<Texture2D>("Texture/Inventory/check_material");
			NewMarkTexture = Resources.Load<Texture2D>("Texture/Inventory/check_new");
		}
		
		public static void UnloadTextures()
		{
			UnloadTexture.Unload(ref InvenFullTexture);
			
			UnloadTexture.Unload(ref EquipMarkTexture);
			UnloadTexture.Unload(ref MaterialMarkTexture);
			UnloadTexture.Unload(ref NewMarkTexture);
		}
		#endregion
		
		#region ACCESERS_STATIC
		
		/// <summary>
		/// Number of saved card ID entries in the prefs; entries live under keys "card_0" up to
		/// "card_{count-1}".
		/// </summary>
		private static int CardCount
		{
			get	{return UserControl.Prefs.GetInt("card_count");}
			set {UserControl.Prefs.SetInt("card_count", value);}
		}
		
		private static string GetCardID(int index)
		{
			// Returns the stored object ID as text; CardListCompare parses it with long.Parse, so
			// every stored entry must hold a number.
			return UserControl.Prefs.GetString(string.Format("card_{0}", index));
		}
		
		private static void SetCardID(int index, long key)
		{
			UserControl.Prefs.SetString(string.Format("card_{0}", index), key.ToString());
		}
		
		private static void DeleteCardID(int index)
		{
			UserControl.Prefs.DeleteKey(string.Format("card_{0}", index));
		}
		
		/// <summary>
		/// Stored in the prefs as an int and cast back to short on read.
		/// </summary>
		public static short SelectedGroupCode
		{
			get {return (short)UserControl.Prefs.GetInt("select_group_code");}
			set {UserControl.Prefs.SetInt("select_group_code", value);}
		}
		#endregion
		
		#region LOCAL_INITIALIZE_STATIC
		/// <summary>
		/// Maps stay null while IsOpened is false, so the lookups check IsOpened before touching
		/// them.
		/// </summary>
		public static bool IsOpened {get; private set;}
		public static Dictionary<long, CardItem> CardMap {get; private set;}
		public static Dictionary<short, GroupItem> GroupMap {get; private set;}
		public static FastArray<GroupItem> DisplayGroupList {get; private set;}
		
		public static void Open()
		{
			// Close first so that a second Open rebuilds every map from storage instead of
			// layering onto old state.
			Close();
			
			IsOpened = true;
			
			// Cards must be loaded before groups, because each GroupItem constructor reads CardMap
			// to find its equipped cards.
			OpenCard();
			OpenGroup();
		}
		private static void OpenCard()
		{
			CardMap = new Dictionary<long, CardItem>(16);
			foreach(var card in com.quaretra.superstar.client.storage.Storage<long, dataAccount.Card>.Values)
			{
				var ci = new CardItem(card);
				// Dictionary.Add throws if two stored cards share an object ID.
				CardMap.Add(ci.ObjectID, ci);
			}
			
			CardListCompare();
		}
		
		private static void OpenGroup()
		{
			GroupMap = new Dictionary<short, GroupItem>(16);
			foreach(var group in com.quaretra.superstar.client.storage.Storage<short, com.quaretra.superstar.client.model.asset.GroupData>.Values)
			{
				var gi = new GroupItem(group);
				GroupMap.Add(gi.Group.Code, gi);
			}
			// Group order for display is rebuilt as soon as the group map exists.
			UpdateDisplayGroupList();
		}
		
		/// <summary>
		/// Returns null both when the inventory is closed and when the object ID is unknown.
		/// </summary>
		public static CardItem FindToCardItem(long code)
		{
			if(IsOpened)
			{
				CardItem instance = null;
				if(CardMap.TryGetValue(code, out instance))
				{
					return instance;
				}
			}
			return null;
		}
		
		public static GroupItem FindToGroupItem(short code)
		{
			GroupItem instance = null;
			if(IsOpened && GroupMap.TryGetValue(code, out instance))
			{
				return instance;
			}
			return null;
		}
		
		public static void Close()
		{
			if(IsOpened)
			{
				IsOpened = false;
				
				CardMap = null;
				GroupMap = null;
				DisplayGroupList = null;
			}
		}
		#endregion
		
		#region LOCAL_COMMAND_STATIC
		/// <summary>
		/// Saves the current card IDs as seen before clearing every new flag, so CardListCompare
		/// will not mark them again after a reload.
		/// </summary>
		public static void HideNewMark()
		{
			CardListSaveForClient();
			
			foreach(var ci in CardMap.Values)
			{
				ci.IsNew = false;
			}
		}
		
		public static CardItem[] AddCards(ProvideControl.Provide provide)
		{
			var cardItems = new List<CardItem>();
			CollectCards(provide, cardItems);
			return ApplyCardList(cardItems);
		}
		
		/// <summary>
		/// Only the five card pack categories produce cards; any other item type adds nothing, and
		/// a null card list from the provide is skipped.
		/// </summary>
		private static void CollectCards(ProvideControl.Provide provide, List<CardItem> cardItems)
		{
			switch(provide.ItemType)
			{
			case dataType.ItemCategory.CARD_PACK_NORMAL:
			case dataType.ItemCategory.CARD_PACK_PREMIUM:
			case dataType.ItemCategory.CARD_PACK_BEGINNER:
			case dataType.ItemCategory.CARD_PACK_SUPER:
			case dataType.ItemCategory.CARD_PACK_SPECIAL:
				var cards = provide.ToCard();
				if(cards != null)
				{
					var newCardItems = new List<CardItem>(cards.Count);
					foreach(var card in cards)
					{
						var cardItem = new CardItem(card);
						newCardItems.Add(cardItem);
						cardItem.IsNew = true;
					}
					cardItems.AddRange(newCardItems);
				}	
				break;	
			}
		}
		
		/// <summary>
		/// Each new card is added to the account storage and to CardMap, then observers get CardGet
		/// and CardCount. An empty or null list returns an empty array with no notification.
		/// </summary>
		private static CardItem[] ApplyCardList(List<CardItem> cardItems)
		{
			if(cardItems == null || cardItems.Count == 0) return new CardItem[0];
			
			foreach(var cardItem in cardItems)
			{
				com.quaretra.superstar.client.storage.Storage<long, dataAccount.Card>.Add(cardItem.ObjectID, cardItem.Raw);
				CardMap.Add(cardItem.ObjectID, cardItem);
			}
			
			ObserverMap.NotifyObservers((int)Define.VIEW_EVENT.CardGet, null);
			ObserverMap.NotifyObservers((int)Define.VIEW_EVENT.CardCount, null);
			
			CardListCompare();
			
			return cardItems.ToArray();
		}
		
		public static void CardListCompare()
		{
			// The message new-mark flag is cleared here on every comparison.
			MessageControl.IsNewMark = false;
			
			var count = CardCount;
			// With a saved list, a card counts as new when its object ID is missing from that
			// list. With no saved list (first run or count 0), the current IDs are saved and every
			// card is marked new.
			if(0 < count)
			{
				var keyList = new List<long>();
				for(int i = 0; i < count; i++)
				{
					keyList.Add(long.Parse(GetCardID(i)));
				}
				
				foreach(var map in CardMap)
				{
					var ci = map.Value;
					var exist = keyList.Contains(map.Key);
					
					if(!exist)
					{
						ci.IsNew = true;
						break;
					}
				}
			}
			else
			{
				CardListSaveForClient();
				foreach(var ci in CardMap.Values)
				{
					ci.IsNew = true;
				}
			}
		}
		
		/// <summary>
		/// Writes the current keys to slots 0..n-1, then deletes stale slots beyond n. Example: 5
		/// saved and 3 current writes card_0..card_2, deletes card_3 and card_4, and sets the count
		/// to 3.
		/// </summary>
		public static void CardListSaveForClient()
		{
			int setCount = 0;
			foreach(var key in CardMap.Keys)
			{
				SetCardID(setCount++, key);
			}
			int delCount = CardCount;
			if(setCount < delCount)
			{
				for(int i = setCount; i < delCount; i++)
				{
					DeleteCardID(i);
				}
			}
			CardCount = setCount;
		}
		
		public static int ScoreRCard(int score)
		{
			// Score above MinRCardScore, or -1 when at or below it. Example: min 100, score 112
			// gives 12.
			return MinRCardScore < score ? score - MinRCardScore : -1;
		}
		
		public static float ScoreRCard(float score)
		{
			return MinRCardScore < score ? score - MinRCardScore : -1;
		}
		
		/// <summary>
		/// Wraps a value into 1..MaxRCardTierRange. Example: range 5, value 7 gives ((6 % 5) + 1) =
		/// 2, and value 5 gives 5.
		/// </summary>
		public static float ModRCardTierValue(int value)
		{
			return ((value - 1) % MaxRCardTierRange) + 1;
		}
		
		public static float ModRCardTierValue(float value)
		{
			return ((value - 1) % MaxRCardTierRange) + 1;
		}
		
		/// <summary>
		/// Tier from the points above MinRCardScore, or 0 when not above it. Example: min 100,
		/// range 5, score 112 gives point 12 and tier (11 / 5) + 1 = 3.
		/// </summary>
		public static int ScoreRCardTier(int score)
		{
			var min = MinRCardScore;
			if(min < score)
			{
				int point = score - min;
				return ((point - 1) / MaxRCardTierRange) + 1;
			}
			return 0;
		}
		
		/// <summary>
		/// Level 1..range is tier 1 and the next range is tier 2. Example: range 5, level 6 gives
		/// tier 2.
		/// </summary>
		public static int LevelRCardTier(int level)
		{
			return ((level - 1) / MaxRCardTierRange) + 1;
		}
		
		/// <summary>
		/// True when no card is equipped for this artist or when this card's Score + Energy is
		/// strictly higher; a tie counts as not better.
		/// </summary>
		public static bool IsBetterCard(CardItem cardItem)
		{
			var equippedCardItem = GetEquippedCard(cardItem.Card.ArtistCode);
			if(equippedCardItem != null)
			{
				return equippedCardItem.StatSummary < cardItem.StatSummary;
			}
			return true;
		}
		
		/// <summary>
		/// Groups are placed by Group.Index into an array sized by the group count, so indices must
		/// be unique and in 0..count-1. Displayed groups then receive consecutive DisplayIndex
		/// values in that order.
		/// </summary>
		public static void UpdateDisplayGroupList()
		{
			if(IsOpened)
			{
				var now = TimeControl.CurrentTime;
				
				var groupArray = new GroupItem[GroupMap.Count];
				foreach(var group in GroupMap.Values)
				{
					groupArray[group.Group.Index] = group;
				}
				
				int displayCount = 0;
				DisplayGroupList = new FastArray<GroupItem>(groupArray.Length);
				for(int i = 0; i < groupArray.Length; i++)
				{
					var group = groupArray[i];
					if(group.IsDisplayed(now))
					{
						group.DisplayIndex = displayCount++;
						DisplayGroupList.Add(group);
					}
				}
			}
		}
		
		public static int SelectedGroupIndex
		{
			// If the saved group is missing or no longer displayed, the getter itself resets the
			// selection to display slot 0 through the setter.
			get
			{
				var now = TimeControl.CurrentTime;
				var group = FindToGroupItem(SelectedGroupCode);
				if(group != null && group.IsDisplayed(now))
				{
					return group.DisplayIndex;
				}
				SelectedGroupIndex = 0;
				return 0;
			}
			set
			{
				// Indexes the display list directly, so the value must be within the displayed
				// group count.
				var group = DisplayGroupList[value];
				if(group != null)
				{
					SelectedGroupCode = group.Group.Code;
				}
			}
		}
		
		/// <summary>
		/// Finds the artist's group and scans its equipped slots for a card of that artist; returns
		/// null when no slot holds one.
		/// </summary>
		public static CardItem GetEquippedCard(short artistCode)
		{
			var artist = ArtistControl.Find(artistCode);
			var group = FindToGroupItem(artist.GroupCode);
			for(int i = 0; i < group.CardItemList.Count; i ++)
			{
				var cardItem = group.CardItemList[i];
				if(cardItem != null && cardItem.Card.ArtistCode == artistCode)
				{
					return cardItem;
				}
			}
			return null;
		}
		#endregion
		
		#region COMPARE_FUNC_STATIC
		/// <summary>
		/// Orders by object ID descending, then by artist name ascending on a tie.
		/// </summary>
		public static int CompareWithNewest(CardItem l, CardItem r)
		{
			return l.ObjectID < r.ObjectID ? 1 : l.ObjectID > r.ObjectID ? -1 : l.Card.Artist.Name.CompareTo(r.Card.Artist.Name);
		}	
		
		/// <summary>
		/// Grade descending, then level descending, then artist name ascending.
		/// </summary>
		public static int CompareWithHighGrade(CardItem l, CardItem r)
		{
			return l.Grade < r.Grade ? 1 : l.Grade > r.Grade ? -1 : 
				l.Level < r.Level ? 1 : l.Level > r.Level ? -1 : l.Card.Artist.Name.CompareTo(r.Card.Artist.Name);
		}	
		
		/// <summary>
		/// Mirror of CompareWithHighGrade: grade ascending, then level ascending, then artist name
		/// ascending.
		/// </summary>
		public static int CompareWithLowGrade(CardItem l, CardItem r)
		{
			return l.Grade > r.Grade ? 1 : l.Grade < r.Grade ? -1 : 
				l.Level > r.Level ? 1 : l.Level < r.Level ? -1 : l.Card.Artist.Name.CompareTo(r.Card.Artist.Name);
		}	
		#endregion
		
		#region CARD_INTENSIFY_PAGE_STATIC
		/// <summary>
		/// The host comes from a localized string, the path from the current language data, and the
		/// query is parsed from that same host string.
		/// </summary>
		public static WWWFile.DownloadPath IntensifySucceedImageDownloadPath
		{
			get
			{
				var host = LocaleControl.GetString(LocaleCodes.CARD_INTENSIFY_POP_TEXT_SUCCEED); //host
				var path = AssetControl.MakeIntensifySucceed(LocaleControl.LanguageData); //path 
				return new WWWFile.DownloadPath(host, path, UriQuery.ParseSimple(host), false);
			}
		}
		
        public static WWWFile.DownloadPath IntensifySucceedRImageDownloadPath
        {
            get
            {
                var host = LocaleControl.GetString(LocaleCodes.CARD_INTENSIFY_POP_TEXT_SUCCEED_R); //host
                var path = AssetControl.MakeIntensifySucceed_R(LocaleControl.LanguageData); //path 
                return new WWWFile.DownloadPath(host, path, UriQuery.ParseSimple(host), false);
            }
        }

		public static WWWFile.DownloadPath IntensifyFailedImageDownloadPath
		{
			get
			{
				var host = LocaleControl.GetString(LocaleCodes.CARD_INTENSIFY_POP_TEXT_FAILED); //host
				var path = AssetControl.MakeIntensifyFailed(LocaleControl.LanguageData); //path 
				return new WWWFile.DownloadPath(host, path, UriQuery.ParseSimple(host), false);
			}
		}
		#endregion
		
		#region REMOTE_COMMAND_STATIC
		/// <summary>
		/// Local state changes only after the server reports success; then the card goes into its
		/// group slot. Failure reports Except, and a null card sends no request and no callback.
		/// </summary>
		public static void Equip(CardItem ci, Action<EQUIP_RESULT> callback)
		{
			if(ci != null)
			{
				com.quaretra.superstar.client.command.CardInventory.equip(
					delegate(network.NetworkHandler handle)
					{
						if(handle.isSucceed)
						{
							var group = FindToGroupItem(ci.Card.GroupCode);
							if(group != null)
							{
								group.EquipCard(ci);
							}
							if(callback != null) callback(EQUIP_RESULT.Ok);
						}
						else
						{
							int point = handle.code;
							if(callback != null) callback(EQUIP_RESULT.Except);
						}
					},
					new long[] { ci.ObjectID }
				);
			}
		}
		
		/// <summary>
		/// Sends all object IDs in one equip request and, on success, places each card in its own
		/// group. A null or empty array does nothing and sends no callback.
		/// </summary>
		public static void MulitEquip(CardItem[] cardItems, Action<MULTI_EQUIP_RESULT> callback)
		{
			if(cardItems != null && 0 < cardItems.Length)
			{
				var objectIDs = new long[cardItems.Length];
				for(int i = 0; i < cardItems.Length; i++)
				{
					objectIDs[i] = cardItems[i].ObjectID;
				}
				
				com.quaretra.superstar.client.command.CardInventory.equip(
					delegate(network.NetworkHandler handle)
					{
						if(handle.isSucceed)
						{
							for(int i = 0; i < cardItems.Length; i++)
							{
								var ci = cardItems[i];
								var group = FindToGroupItem(ci.Card.GroupCode);
								if(group != null)
								{
									group.EquipCard(ci);
								}				
							}
							if(callback != null) callback(MULTI_EQUIP_RESULT.Ok);
						}
						else
						{
							int point = handle.code;
							if(callback != null) callback(MULTI_EQUIP_RESULT.Except);
						}
					},
					objectIDs
				);		
			}
		}
		
		/// <summary>
		/// On success the card's group slot is cleared and the bonuses are recomputed by
		/// GroupItem.UnequipCard.
		/// </summary>
		public static void Unequip(CardItem ci, Action<UNEQUIP_RESULT> callback)
		{
			if(ci != null)
			{
				com.quaretra.superstar.client.command.CardInventory.unequip(
					delegate(network.NetworkHandler handle)
					{
						if(handle.isSucceed)
						{
							var group = FindToGroupItem(ci.Card.GroupCode);
							if(group != null)
							{
								group.UnequipCard(ci);
							}
							if(callback != null) callback(UNEQUIP_RESULT.Ok);
						}
						else
						{
							int point = handle.code;
							if(callback != null) callback(UNEQUIP_RESULT.Except);
						}
					},
					ci.ObjectID
				);
			}
		}
		
		/// <summary>
		/// Below max level, the intensify command is sent with every material ID. At max level, the
		/// upgrade command is sent with only the first material ID. Both replies go to
		/// Intensify_Step_2.
		/// </summary>
		public static void Intensify(CardItem cardItem, FastArray<CardItem> materialCardItems, List<int> price, Action<INTENSIFY_RESULT, dataAccount.CardIntensify> callback)
		{
			if(cardItem != null && materialCardItems != null && 0 < materialCardItems.Count) 
			{				
				var objectIDs = new long[materialCardItems.Count];
				for(int i = 0; i < materialCardItems.Count; i++)
				{
                    if (materialCardItems[i] != null)
                    {
                        objectIDs[i] = materialCardItems[i].ObjectID;
                    }
				}
				
				if(!cardItem.IsMaxLevel)
				{
					com.quaretra.superstar.client.command.CardInventory.intensify(
						delegate(network.NetworkHandler handle, dataAccount.CardIntensify cardIntensify) {
						Intensify_Step_2(handle, cardIntensify, materialCardItems, price, callback);
						}, VersionControl.VersionString, LoginControl.ChannelId, LoginControl.ChannelIdNumber,
						cardItem.ObjectID, objectIDs
					);
				}
				else
				{
					com.quaretra.superstar.client.command.CardInventory.upgrade(
						delegate(network.NetworkHandler handle, dataAccount.CardIntensify cardIntensify) {
						Intensify_Step_2(handle, cardIntensify, materialCardItems, price, callback);
						}, VersionControl.VersionString, LoginControl.ChannelId, LoginControl.ChannelIdNumber,
						cardItem.ObjectID, objectIDs[0]
					);
				}
			}
			else if(callback != null)
			{
				callback(INTENSIFY_RESULT.NullCardItem, null);
			}
		}
		
		private static void Intensify_Step_2(
			network.NetworkHandler handle, 
			dataAccount.CardIntensify cardIntensify, 
			FastArray<CardItem> materialCardItems,
			List<int> price,
			Action<INTENSIFY_RESULT, dataAccount.CardIntensify> callback
		)
		{
			// Cost is the sum of price entries for each returned result, bounded by the price list
			// length. Example: 3 results with prices [100, 200] cost 300.
			if(handle.isSucceed)
			{
				int priceSum = 0;
				for(int i = 0; i < cardIntensify.result.Length; i++)
				{
					if(price != null && i < price.Count)
					{
						priceSum += price[i];
					}
				}
				
				// Before the tutorial is completed the operation costs nothing locally.
				if(!TutorialControl.IsCompleted)
				{
					priceSum = 0;
				}
				
				UserControl.RhythmPoint -= priceSum;
				ObserverMap.NotifyObservers((int)Define.VIEW_EVENT.EventConsumeRhythmPoint, priceSum);
				
				// Removes as many material cards from CardMap as there are results, in material
				// order.
				for(int i = 0; i < cardIntensify.result.Length; i++)
				{
					if(materialCardItems != null && i < materialCardItems.Count)
					{	
						CardMap.Remove(materialCardItems[i].ObjectID);
					}
				}
				ObserverMap.NotifyObservers((int)Define.VIEW_EVENT.CardCount, null);
				
				// The target is refreshed from the returned account data so that its grade, level
				// and intensify code match the server. Its group's bonuses are then recomputed for
				// its theme.
				var cardItem = FindToCardItem(cardIntensify.card.objectID);
				if(cardItem != null)
				{
					cardItem.SetAccount(cardIntensify.card);
					var group = FindToGroupItem(cardItem.Card.GroupCode);
					if(group != null)
					{
						group.BonusCheck(cardItem.Card.ThemeCode);
						if(callback != null) callback(INTENSIFY_RESULT.Ok, cardIntensify);
					}
					else
				    {
					    if(callback != null) callback(INTENSIFY_RESULT.NullGroupItem, cardIntensify);
				    }
				}
				else
				{
					if(callback != null) callback(INTENSIFY_RESULT.NullCardItem, cardIntensify);
				}
			}
			else
			{
				int point = handle.code;
				// This error code is reported to the caller as NotEnoughGold; every other failure
				// code is reported as Except.
				if(point == -6004/*네트워크 응답이 돈이 0원 */)
				{
					if(callback != null) callback(INTENSIFY_RESULT.NotEnoughGold, null);
				}
				else
				{	
					if(callback != null) callback(INTENSIFY_RESULT.Except, null);
				}
			}
		}
		
		public static void Sell(CardItem cardItem, Action<SELL_RESULT> callback)
		{
			if(cardItem != null)
			{
				com.quaretra.superstar.client.command.CardInventory.sell(
					delegate(network.NetworkHandler handle)
					{
						if(handle.isSucceed)
						{
							// Credits the sell price looked up by grade, then removes the card
							// from the in-memory map and notifies both sell and count observers.
							UserControl.RhythmPoint += cardItem.SellPrice;
							CardMap.Remove(cardItem.ObjectID);
							ObserverMap.NotifyObservers((int)Define.VIEW_EVENT.CardSell, cardItem);
							ObserverMap.NotifyObservers((int)Define.VIEW_EVENT.CardCount, null);
							if(callback != null) callback(SELL_RESULT.Ok);
						}
						else
						{
							int point = handle.code;
							if(callback != null) callback(SELL_RESULT.Except);
						}
					},
					cardItem.ObjectID	
				);
			}
		}
		#endregion
		
		#region ITEM_CLASS
		/// <summary>
		/// Wraps an account card with its static card data and the grade-based bonus and sell
		/// records; all stat properties read and write straight through the Raw account object.
		/// </summary>
		public class CardItem
		{
			private com.quaretra.superstar.client.model.asset.CardGradeBonusData CardGradeBonusRaw;
			private com.quaretra.superstar.client.model.asset.CardSellData CardSellRaw;
			
			private bool IsMaterial_;
			private bool IsNew_;
			
			public CardItem(dataAccount.Card account)
			{
				SetAccount(account);
				Card = CardControl.Find(CardID);
			}
			
			/// <summary>
			/// Builds a card not owned by the account, from static data, grade and level only; the
			/// other account fields keep the defaults of a new account card.
			/// </summary>
			public CardItem(CardControl.Data data, dataType.CardGrade grade, short level)
			{
				var account = new dataAccount.Card();
				account.cardID = data.Code;
				account.grade = grade;
				account.level = level;
				
				SetAccount(account);
				Card = data;
			}
			
			public dataAccount.Card Raw {get; private set;}
			
			public long ObjectID
			{
				get {return Raw.objectID;}
			}
			
			public short CardID
			{
				get {return Raw.cardID;}
			}
			
			public short Energy
			{
				get {return Raw.energy;}
				set {Raw.energy = value;}
			}
			
			public short Score
			{
				get {return Raw.score;}
				set {Raw.score = value;}
			}
			
			public dataType.CardGrade Grade
			{
				get {return Raw.grade;}
				set {Raw.grade = value;}
			}
			
			public short Level
			{
				get {return Raw.level;}
				set {Raw.level = value;}
			}
			
			public bool IsEquip
			{
				get {return Raw.isEquip;}
				set {Raw.isEquip = value;}
			}
			
			public CardControl.Data Card {get; private set;}
			public short IntensifyCode {get; private set;}
			
			public float CardGradeBonusValue
			{
				get {return CardGradeBonusRaw.gradeValue;}
			}
			
			public int SellPrice
			{
				get {return CardSellRaw.price;}
			}
			
			public bool IsMaterial
			{
				get {return IsMaterial_;}
				set{IsMaterial_ = value;}
			}
			
			public bool IsNew
			{
				get {return IsNew_;}
				set{IsNew_ = value;}
			}
			
			public int ThemeLevel {get; set;}
			
			/// <summary>
			/// Maps ThemeLevel 1..MaxThemeLevel to ThemeAbilityValues[ThemeLevel - 1]; level 0 or a
			/// level above the maximum yields 0.
			/// </summary>
			public int ThemeValue
			{
				get
				{
					if(0 < ThemeLevel && ThemeLevel - 1 < MaxThemeLevel)
					{
						return ThemeAbilityValues[ThemeLevel - 1];
					}
					return 0;
				}
			}
			
			/// <summary>
			/// Both flags compare the grade enum's underlying value against fixed thresholds.
			/// </summary>
			public bool IsReflection
			{
				get {return 2 <= (int)Grade;}
			}
			
			public bool IsGlow
			{
				get {return 4 <= (int)Grade;}
			}
			
			public bool IsRCard
			{
				get {return Grade == dataType.CardGrade.R;}
			}
			
			/// <summary>
			/// R-grade cards use their own level cap.
			/// </summary>
			public bool IsMaxLevel
			{
				get
				{
					if(IsRCard)
					{
						return Level >= MaxRCardLevel;
					}
					return Level >= MaxCardLevel;
				}
			}
			
			public int StatSummary
			{
				get {return Score + Energy;}
			}
			
			/// <summary>
			/// Replacing the account also recomputes the intensify code and reloads the grade
			/// records, so a grade or level change from the server takes effect here. R cards key
			/// the intensify code by tier, other cards by level.
			/// </summary>
			public void SetAccount(dataAccount.Card account)
			{
				Raw = account;
				
				if(IsRCard)
				{
					var tier = InventoryControl.LevelRCardTier(Level);
					IntensifyCode = CardIntensifyControl.GetCode(Grade, (short)tier);
				}
				else
				{
					IntensifyCode = CardIntensifyControl.GetCode(Grade, Level);
				}
				
				CardGradeBonusRaw = com.quaretra.superstar.client.storage.Storage<short, com.quaretra.superstar.client.model.asset.CardGradeBonusData>.Find((short)Grade);
				CardSellRaw = com.quaretra.superstar.client.storage.Storage<short, com.quaretra.superstar.client.model.asset.CardSellData>.Find((short)Grade);
			}
			
			/// <summary>
			/// Adds the group emblem and the card, theme and artist images to the download list;
			/// the card's group must already be in the open group map.
			/// </summary>
			public void ExtractPath(List<WWWFile.DownloadPath> paths)
			{
				var group = InventoryControl.FindToGroupItem(Card.GroupCode);
				AssetControl.AddPathSafe(paths, group.Group.EmblemImageDownloadPath);
				
				AssetControl.AddPathSafe(paths, Card.LargeImageDownloadPath); 
				AssetControl.AddPathSafe(paths, Card.Theme.SmallNameImageDownloadPath); 
				AssetControl.AddPathSafe(paths, Card.Artist.NameImageDownloadPath);
			}
		}
		
		public class GroupItem
		{
			/// <summary>
			/// Slots are filled from CardMap, which must already be built. Grade and theme fields
			/// start at -1 or 0, meaning no bonus.
			/// </summary>
			public GroupItem(com.quaretra.superstar.client.model.asset.GroupData gd)
			{
				Group = GroupControl.Find(gd.code);
				
				GradeCode = -1;
				GradeBonusValue = 0;
				
				ThemeCode = -1;
				ThemeLevel = 0;
				ThemeAility = 0;
				
				SetupCardItems();
				
				DisplayIndex = -1;
			}
			
			public GroupControl.Data Group {get; set;}
			public FastArray<InventoryControl.CardItem> CardItemList {get; private set;}
			public short GradeCode {get; private set;}
			public int GradeBonusValue {get; private set;}
			public short ThemeCode {get; private set;}
			public int ThemeLevel {get; private set;}
			public int ThemeAility {get; private set;}
			public int DisplayIndex {get; set;}
			
			public void SetupCardItems()
			{
				// One slot per group member, indexed by the artist's position in the group; empty
				// slots stay null.
				CardItemList = new FastArray<InventoryControl.CardItem>(Group.MemberCount, Group.MemberCount);
				foreach(var ci in InventoryControl.CardMap.Values)
				{
					if(ci.IsEquip && Group.IsGroup(ci.Card.GroupCode))
					{
						var index = Group.GetArtistIndex(ci.Card.ArtistCode);
						CardItemList[index] = ci;
						BonusCheck(ci.Card.ThemeCode);
					}
				}
			}
			
			/// <summary>
			/// A group needs at least one artist. It is shown during its display term, or, when
			/// GroupControl.IsExistCard is set, whenever the player owns any card of the group.
			/// </summary>
			public bool IsDisplayed(DateTime now)
			{
				return 0 < Group.ArtistList.Count ? Group.DisplayTerm.Contains(now) || (GroupControl.IsExistCard ? CheckExistCard() : false) : false;
			}
			
			private bool CheckExistCard()
			{
				foreach(var ci in InventoryControl.CardMap.Values)
				{
					if(Group.IsGroup(ci.Card.GroupCode)) return true;
				}
				return false;
			}
			
			/// <summary>
			/// A card already in the same artist slot is displaced: its theme level is reset and it
			/// is marked unequipped. An artist not in the group (index -1) changes nothing.
			/// </summary>
			public void EquipCard(InventoryControl.CardItem ci)
			{
				var index = Group.GetArtistIndex(ci.Card.ArtistCode);
				if(index != -1)
				{
					if(CardItemList[index] != null)
					{
						CardItemList[index].ThemeLevel = 0;
						CardItemList[index].IsEquip = false;
					}
					CardItemList[index] = ci;
					CardItemList[index].IsEquip = true;
					
					BonusCheck(ci.Card.ThemeCode);
					ObserverMap.NotifyObservers((int)Define.VIEW_EVENT.CardEquip, ci.ObjectID);
				}
			}
			
			public void UnequipCard(InventoryControl.CardItem ci)
			{
				var index = Group.GetArtistIndex(ci.Card.ArtistCode);
				if(index != -1 && CardItemList[index] != null)
				{
					CardItemList[index].ThemeLevel = 0;
					CardItemList[index].IsEquip = false;
					CardItemList[index] = null;
					BonusCheck(ci.Card.ThemeCode);
					ObserverMap.NotifyObservers((int)Define.VIEW_EVENT.CardUnequip, ci.ObjectID);
				}
			}
			
			/// <summary>
			/// Recomputes the grade and theme bonuses from the filled slots. The code argument is
			/// the preferred theme, which wins whenever it is at least as common as the most common
			/// theme.
			/// </summary>
			public void BonusCheck(short code)
			{
				var themeMap = new Dictionary<short, int>();
				bool isEqualMemberCount = true;
				int selectedThemeCount = 0;
				float valueSummary = 0f;
				
				for(int i = 0; i < CardItemList.Count; i ++)
				{
					var ci = CardItemList[i];
					if(ci == null)
					{
						isEqualMemberCount = false; 
					}
					else
					{
						valueSummary += ci.CardGradeBonusValue;
						
						if(themeMap.ContainsKey(ci.Card.ThemeCode))
						{
							themeMap[ci.Card.ThemeCode]++;
						}
						else
						{
							themeMap.Add(ci.Card.ThemeCode, 1);
						}
						
						if(code == ci.Card.ThemeCode) selectedThemeCount++;
					}		
				}
				
				// A grade bonus applies only when every slot is filled. It uses the average grade
				// value and takes each band with min < average <= max (-1 meaning unbounded); a
				// later matching band overrides an earlier one.
				if(isEqualMemberCount)
				{	
					valueSummary /= Group.MemberCount;
					
					foreach(var gb in com.quaretra.superstar.client.storage.Storage<short, com.quaretra.superstar.client.model.asset.CardGradeBonusData>.Values)
					{
						if(gb.minGradeValue != null && gb.maxGradeValue != null)
						{
							var min = gb.minGradeValue < valueSummary || gb.minGradeValue == -1 ? true : false;
							var max = valueSummary <= gb.maxGradeValue || gb.maxGradeValue == -1 ? true : false;
							if(min && max)
							{
								GradeCode = gb.code;
								GradeBonusValue = gb.abilityValue;
							}
						}
					}
				}
				else
				{
					GradeCode = -1;
					GradeBonusValue = 0;
				}
				
				// Themes are sorted by count, highest first, to find the most common theme.
				var themeList = new List<KeyValuePair<short, int>>(themeMap);
				themeList.Sort(delegate(KeyValuePair<short, int> l, KeyValuePair<short, int> r) {
					return l.Value < r.Value ? 1 : l.Value > r.Value ? -1 : 0;});
				
				var maxThemeCode = (short)(-1);
				var maxThemeCount = 0;
				if(0 < themeList.Count)
				{
					maxThemeCode = themeList[0].Key;
					maxThemeCount = themeList[0].Value;
					if(themeList[0].Value <= selectedThemeCount)
					{
						maxThemeCode = code;
						maxThemeCount = selectedThemeCount;
					}
				}
				
				// Theme level scales the winning count to MaxThemeLevel and rounds down. Example:
				// 4 members, MaxThemeLevel 8, 3 matching cards gives 3 * 2 = 6.
				var level = maxThemeCount * ((float)MaxThemeLevel / Group.MemberCount);
				var currThemeLevel = (int)Mathf.Floor(level);
				
				ThemeCode = maxThemeCode;
				ThemeLevel = currThemeLevel;
				
				if(ThemeCode != -1)
				{
					var themeData = com.quaretra.superstar.client.storage.Storage<short, com.quaretra.superstar.client.model.asset.ThemeData>.Find(ThemeCode);
					if(themeData != null && 0 < ThemeLevel && ThemeLevel - 1 < MaxThemeLevel)
					{
						ThemeAility = ThemeAbilityValues[ThemeLevel - 1];
					}
				}
				
				// Only the equipped cards of the winning theme receive the group's theme level.
				for(int i = 0; i < CardItemList.Count; i++)
				{
					var ci = CardItemList[i];
					if(ci != null && ci.Card.ThemeCode == ThemeCode)
					{
						ci.ThemeLevel = ThemeLevel;
					}
				}
			}
		}
		#endregion
		
		#region EXP_CLASS
		public enum EQUIP_RESULT
		{
			Ok
			, Except
		}
		
		public enum MULTI_EQUIP_RESULT
		{
			Ok
			, Except
		}
		
		public enum UNEQUIP_RESULT
		{
			Ok
			, Except
		}
		
		/// <summary>
		/// NullCardItem covers both invalid input and a refreshed card missing from the map;
		/// NullGroupItem means the card's group is not in the open map.
		/// </summary>
		public enum INTENSIFY_RESULT
		{
			Ok
			, Except
			, NotEnoughGold
			, NullCardItem
			, NullGroupItem
		}
		
		public enum SELL_RESULT
		{
			Ok
			, Except
		}
		#endregion
	}
}
