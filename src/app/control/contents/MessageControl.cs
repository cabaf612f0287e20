/*
 * Keeps an in-memory view of the player's inbox messages and the network calls that change it.
 * GetMessageList pulls notices first, then fetches the list only when the refresh timer has run
 * out, the caller forces it, or a promotion was used. A successful fetch calls Open, which wraps
 * each stored Message in a Data, flags new inventory-full messages, builds the sorted DisplayList
 * and compares IDs with those saved in Prefs to set IsNewMark. Find, UpdateDisplayList and the
 * take and delete callbacks all work on Map, which exists only between Open and Close.
 */
namespace com.quaretra.superstar.app.control.contents
{
	public class MessageControl
	{
		private const string CLASSNAME = "MessageControl";
		
		// Client.Localizerに現在存在しない文言を無理やり突っ込むための仕組み。
		// プレフィックス「Locale@」が付与されていた場合は、
		// Prefや各データから取得したローカライズキーではなく、
		// 直接このオブジェクトが管理する文字列を参照する。
		public class Data
		{
			/// <summary>
			/// Wrapped message model; every getter reads it live, and the Status setter writes
			/// through to it.
			/// </summary>
			private com.quaretra.superstar.client.model.account.Message Raw;
			
			/// <summary>
			/// Strips the "Locale@" prefix from the subject and description; for example, subject
			/// "Locale@12" gives Subject "12" and sets IsLocale, while description "Hello" stays
			/// "Hello".
			/// </summary>
			public Data(com.quaretra.superstar.client.model.account.Message raw)
			{
				this.Raw = raw;
				
				var prefix = "Locale@";

				// IsLocale is shared by both fields, so it ends true if either the subject or the
				// description carried the prefix.
				this.IsLocale = false;
				
				// ローカライズ変更
				int index = SubjectRaw.IndexOf(prefix);
				if (index != -1)
				{
					this.IsLocale = true;
					this.Subject = SubjectRaw.Substring(prefix.Length);
				} else {
					this.Subject = SubjectRaw;
				}
				
				index = DescriptionRaw.IndexOf(prefix);
				if (index != -1)
				{
					this.IsLocale = true;
					this.Description = DescriptionRaw.Substring(prefix.Length);
				} else {
					this.Description = DescriptionRaw;
				}
			}
			
			public long ObjectID
			{
				get { return this.Raw.objectID; }
			}
			
			public com.quaretra.superstar.client.model.type.ItemCategory? ProvideItem
			{
				get { return this.Raw.provideItem; }
			}
			
			public int? Quantity
			{
				get { return this.Raw.quantity; }
			}
			
			public string Sender
			{
				get { return this.Raw.sender; }
			}
			
			public com.quaretra.superstar.client.model.type.MessageType Type
			{
				get { return this.Raw.type; }
			}
			
			private string SubjectRaw
			{
				get { return this.Raw.subject; }
			}
			
			private string DescriptionRaw
			{
				get { return this.Raw.description; }
			}
			
			public string Subject
			{
				get;
				private set;
			}
			
			public string Description
			{
				get;
				private set;
			}
			
			public com.quaretra.superstar.client.model.type.MessageStatus Status
			{
				get { return this.Raw.status; }
				set { this.Raw.status = value; }
			}
			
			public System.DateTime ExpiredTime
			{
				get { return this.Raw.expiredAt.MsToDateTime(); }
			}
			
			public bool IsManagerSend				// 運営からのメッセージ
			{
				get { return (this.Sender == null); }
			}
			
			
			public bool IsInvenFullMsg		// インベントリがフルになったというメッセージ
			{
				// Compares the raw subject, before the prefix is stripped, so only a subject equal
				// to that exact literal matches.
				get { return (this.SubjectRaw == "Locale@1"); }
			}
			
			
			public bool IsReceipt			// 受領対象
			{
				// Both the item and the quantity must be present; a message with only one of them
				// does not count as receivable.
				get { return (ProvideItem.HasValue && Quantity.HasValue); }
			}
			
			public bool IsCardProvideItem	// カードの受領
			{
				get
				{
					// Only the five card pack categories count; any other category or a missing
					// item yields false.
					bool isCard = false;
					if (ProvideItem.HasValue)
					{
						switch (ProvideItem.Value)
						{
						case com.quaretra.superstar.client.model.type.ItemCategory.CARD_PACK_NORMAL:
						case com.quaretra.superstar.client.model.type.ItemCategory.CARD_PACK_PREMIUM:
						case com.quaretra.superstar.client.model.type.ItemCategory.CARD_PACK_BEGINNER:
						case com.quaretra.superstar.client.model.type.ItemCategory.CARD_PACK_SUPER:
						case com.quaretra.superstar.client.model.type.ItemCategory.CARD_PACK_SPECIAL:
							isCard = true;
							break;
						}
					}
					return isCard;
				}
			}

			public bool IsLocale {
				get;
				set;
			}
			
			public bool IsExpired(System.DateTime now)
			{
				// Expiry is inclusive: a message whose expiry equals now already counts as expired
				// and is left out of DisplayList.
				return (this.ExpiredTime <= now);
			}
			
		}
		
		
		// ---------------------------------------------
		// static
		// ---------------------------------------------
		
		// Hold on Button:一斉受け取りボタン押下時のresult内容
		public enum TAKE_ATTACHMENT_ALL_RESULT
		{
			OK			= 0,
			Except		= 1,
		}
		
		// Table Data Button:attachment受け取りボタン押下時のreault内容
		public enum TAKE_ATTACHMENT_RESULT
		{
			Ok			= 0,
			Except		= 1,
		}
		
		// Delete Hold on Button:メール削除ボタン押下時のresult内容
		public enum DELETE_RESULT
		{
			Ok			= 0,
			Except		= 1,
		}
		
		// メッセージ一覧取得時のresult内容
		public enum GET_MESSAGE_LIST_RESULT
		{
			Ok			= 0,
			Except		= 1,
		}
		
		/// <summary>
		/// Seconds that ResetMessageRefreshTime adds to UnityEngine.Time.time to schedule the next
		/// allowed list fetch.
		/// </summary>
		public static int RefreshInterval { get; set; }
		
		/// <summary>
		/// Number of message IDs saved in Prefs under keys "msg_0" up to "msg_" plus count minus
		/// one; MessageListSaveForClient keeps the keys and this count in step.
		/// </summary>
		private static int MessageCount
		{
			get { return UserControl.Prefs.GetInt("msg_count", 0); }
			set { UserControl.Prefs.SetInt("msg_count", value); }
		}
		
		/// <summary>
		/// Returns null when no ID was saved at that index.
		/// </summary>
		private static string GetMessageID(int index)
		{
			return UserControl.Prefs.GetString("msg_" + index, null);
		}
		
		/// <summary>
		/// IDs are stored as decimal strings, and MessageListCompare reads them back with
		/// long.Parse.
		/// </summary>
		private static void SetMessageID(int index, long key) 
		{
			UserControl.Prefs.SetString("msg_" + index, key.ToString());
		}
		
		private static void DeleteMessageID(int index) 
		{
			UserControl.Prefs.DeleteKey("msg_" + index);
		}
		
		public static bool IsOpened
		{
			get;
			private set;
		}
		
		// メッセージ一覧を開く
		public static void Open()
		{
			// Keeps the previous Map before Close nulls it, so IDs that arrived while the list was
			// already open can be found.
			var prev = MessageControl.Map;
			MessageControl.Close();
			
			IsOpened = true;
			IsNewInventoryFullMessage = false;
			
			// Every stored Message is wrapped; Dictionary.Add throws if two rows share an
			// ObjectID.
			Map = new System.Collections.Generic.Dictionary<long, MessageControl.Data>(16);
			foreach (var row in com.quaretra.superstar.client.storage.Storage<long, com.quaretra.superstar.client.model.account.Message>.Values)
			{
				var data = new MessageControl.Data(row);
				Map.Add(data.ObjectID, data);
			}
			
			// 液晶が開いているときに新規メールは届いたか
			System.Collections.Generic.List<MessageControl.Data> added = null;
			// On the first open prev is null, so no message counts as newly added and
			// IsNewInventoryFullMessage stays false.
			if (prev != null)
			{
				added = new System.Collections.Generic.List<MessageControl.Data>();
				
				System.Collections.Generic.Dictionary<long, MessageControl.Data>.
					KeyCollection.Enumerator it = MessageControl.Map.Keys.GetEnumerator();
				while (it.MoveNext()) {
					long id = it.Current;
					if (!prev.ContainsKey(id))
					{
						added.Add(MessageControl.Map[id]);
					}
				}
			}
			
			if (added != null)
			{
				foreach (var data in added)
				{
					// One new inventory-full message is enough, so the loop stops at the first
					// one.
					if (data.IsInvenFullMsg)
					{
						IsNewInventoryFullMessage = true;
						break;
					}
				}
			}
			
			// DisplayList has to be built from the new Map; MessageListCompare then checks Map
			// keys against the saved IDs.
			UpdateDisplayList();
			
			MessageListCompare();
		}
		
		public static Data Find(long id)
		{
			// Returns null both while the list is closed and for an unknown id.
			if (IsOpened)
			{
				Data data = null;
				if (Map.TryGetValue(id, out data))
				{
					return data;
				}
			}
			return null;
		}
		
		// メッセージ一覧を閉じる
		public static void Close()
		{
			if (IsOpened)
			{
				// Map and DisplayList stay null until the next Open.
				IsOpened = false;
				Map = null;
				DisplayList = null;
			}
		}
		
		public static System.Collections.Generic.Dictionary<long, Data> Map
		{
			get;
			private set;
		}
		
		public static System.Collections.Generic.FastArray<Data> DisplayList
		{
			get;
			private set;
		}
		
		public static bool IsNewMark
		{
			get;
			set;
		}
		
		public static bool IsNewInventoryFullMessage
		{
			get;
			set;
		}
		
		// 有効期限切れを省いた Map の内容を DisplayList に転送する
		// それと、有効期限順にソートをする。
		public static void UpdateDisplayList()
		{
			if (IsOpened)
			{
				var now = TimeControl.CurrentTime;
				
				// Sized for all messages; expired ones are skipped, so Count can end up smaller.
				var size = Map.Count;
				
				DisplayList = new System.Collections.Generic.FastArray<Data>(size);
				
				System.Collections.Generic.Dictionary<long, Data>.ValueCollection.Enumerator it = Map.Values.GetEnumerator();
				while (it.MoveNext()) {
					var data = it.Current;
					var expire = data.IsExpired(now);
					if (!expire)
					{
						DisplayList.Add(data);
					}
				}
				
				// ひとまず、新しい日付から先に表示
				DisplayList.Sort(
					delegate (Data l, Data r)
					{
						// Sorts by ObjectID in descending order, so the highest ID comes first;
						// for example, IDs 5, 9 and 7 show as 9, 7, 5.
						return (l.ObjectID < r.ObjectID) ? 1 : ((l.ObjectID > r.ObjectID) ? -1 : 0);
					}
				);
			}
		}
		
		
		public static void GetMessageList(bool isForce, System.Action<MessageControl.GET_MESSAGE_LIST_RESULT> callback)
		{
			// The notice pull has to succeed before the list is requested; if it fails, the
			// callback gets Except and no error is shown.
			com.quaretra.superstar.client.command.PostBox.pullNoticeMessage(
				delegate(com.quaretra.superstar.client.Client.NetworkHandler handle)
				{
					if (handle.isSucceed)
					{
						GetMessageList_Step_2(isForce, callback);
					} else {
						// 通信エラーの表示は行わない。無通信状態でエラーが出るとエラー表示が何度も出て
						// うざくなるので。
						
						if (callback != null)
						{
							callback(MessageControl.GET_MESSAGE_LIST_RESULT.Except);
						}
					}
				}
			);
		}
		
		
		private static float MessageRefreshTime;

		private static void GetMessageList_Step_2(bool isForce, System.Action<MessageControl.GET_MESSAGE_LIST_RESULT> callback)
		{
			// For example, with RefreshInterval 60 and a fetch at Time.time 100, the timer becomes
			// 160, so a non-forced call at 130 with no promotion skips the request.
			bool refresh = (MessageRefreshTime < UnityEngine.Time.time);
			bool promotion = PromotionControl.IsUsed;
			if (refresh || isForce || promotion)
			{
				com.quaretra.superstar.client.command.PostBox.getMessageList(delegate(com.quaretra.superstar.client.Client.NetworkHandler handle)
				{
					if (handle.isSucceed)
					{
						// Clears the new-message and promotion flags and restarts the timer before
						// Open rebuilds Map from storage.
						com.quaretra.superstar.client.Client.IsNewMessage = false;
						PromotionControl.IsUsed = false;
						ResetMessageRefreshTime();
						
						Open();
						
						if (callback != null)
						{
							callback(MessageControl.GET_MESSAGE_LIST_RESULT.Ok);
						}
						
					} else {
						// 通信エラーの表示は行わない。無通信状態でエラーが出るとエラー表示が何度も出て
						// うざくなるので。

						if (callback != null)
						{
							callback(MessageControl.GET_MESSAGE_LIST_RESULT.Except);
						}
					}
				});
			} else {
				// A skipped fetch still reports Ok, and Map and DisplayList are left as they were.
				if (callback != null)
				{
					callback(MessageControl.GET_MESSAGE_LIST_RESULT.Ok);
				}
			}
		}
		
		private static void ResetMessageRefreshTime()
		{
			// The timer is only reset after a successful fetch, so after a failure the next call
			// tries again at once.
			MessageRefreshTime = UnityEngine.Time.time + RefreshInterval;
		}
		
		public static bool HasReceipt()
		{
			var now = TimeControl.CurrentTime;
			// Re-checks expiry against the current time, because a message may have expired since
			// DisplayList was last filtered.
			for (int i = 0; i < DisplayList.Count; ++i)
			{
				var data = DisplayList[i];
				var expire = data.IsExpired(now);
				if (!expire && data.IsReceipt)
				{
					return true;
				}
			}
			return false;
		}
		
		public static void MessageListCompare()
		{
			// IsNewMark becomes true when any current Map ID is missing from the saved list; for
			// example, saved 3,4 with Map 3,4,8 gives true, while Map 3 alone gives false, because
			// removals do not count.
			IsNewMark = false;
			int count = MessageCount;
			if (0 < count)
			{
				System.Collections.Generic.List<long> store = new System.Collections.Generic.List<long>();
				// 保存しているID一覧を取得
				for (int i=0; i<count; ++i)
				{
					store.Add(long.Parse(GetMessageID(i)));
				}
				
				var model = Map.Keys;
				foreach (var index in model)
				{
					if (!store.Contains(index))
					{
						IsNewMark = true;
						break;
					}
				}
			} else {
				// 無い場合はこちらで登録
				MessageListSaveForClient();
				IsNewMark = (0 < Map.Count);
			}
		}
		
		/// <summary>
		/// Writes the Map keys to slots counting up from 0, then deletes the slots left over from a
		/// longer earlier list; for example, old count 5 and 3 keys write msg_0 to msg_2, delete
		/// msg_3 and msg_4, and store count 3.
		/// </summary>
		public static void MessageListSaveForClient()
		{
			// あらためて保存
			int index = 0;
			var model = Map.Keys;
			foreach (var key in model)
			{
				SetMessageID(index++, key);
			}
			
			// 一個少なくなっていた場合、その最後の文字列の爪を砥ぐ必要がある
			int quondamCount = MessageCount;
			if (index < quondamCount)
			{
				for (int i=index; i<quondamCount; ++i)
				{
					DeleteMessageID(i);
				}
			}
			
			MessageCount = index;
		}
		
		/// <summary>
		/// Reads a root element whose direct children may be "img" (with src and href attributes)
		/// and "text"; other children are ignored, and a missing part leaves its output null.
		/// </summary>
		public static void ReadXML(long objectID, string text, out WWWFile.DownloadPath imageDownloadPath, out System.Uri imageLink, out string bodyText)
		{
			imageDownloadPath = null;
			imageLink = null;
			bodyText = null;
			try {
				// マークアップ言語をパーズ
				System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
				// A null resolver stops LoadXml from fetching external DTDs or entities.
				xmlDoc.XmlResolver = null;
				xmlDoc.LoadXml(text); 
				
				var root = (System.Xml.XmlElement)xmlDoc.DocumentElement;
				var nodeList = root.ChildNodes;
				foreach (System.Xml.XmlNode node in nodeList)
				{
					switch (node.Name)
					{
					case "img":
						for (int i=0; i<node.Attributes.Count; ++i)
						{
							var xmlAttribute = node.Attributes[i];
							var value = xmlAttribute.InnerText;
							switch (xmlAttribute.Name)
							{
							case "src":
								// The src value is used both as the download URL and, through
								// UriQuery.ParseSimple, as the query input; the local file path
								// comes from the message's objectID.
								imageDownloadPath = new WWWFile.DownloadPath(
									value,
									AssetControl.MakeMessageImageFilePath(objectID),
									UriQuery.ParseSimple(value)
								);
								break;
							case "href":
								// System.Uri throws on a relative or malformed href, and the catch
								// below then treats the whole text as the body.
								imageLink = new System.Uri(value);
								break;
							}
						}
						break;
					case "text":
						bodyText = node.InnerText;
						break;
					}
				}
			} catch (System.Exception) {
				// Any failure, including invalid XML, falls back to using the raw text as the
				// body; outputs already set before the failure keep their values.
				bodyText = text;
			}
		}
		
		// for Client.NetworkHandler
		public static void TakeAttachment(bool isInvenFullMsg, long objectID, System.Action<MessageControl.TAKE_ATTACHMENT_RESULT, System.Collections.Generic.List<ProvideControl.Provide>> callback)
		{
			com.quaretra.superstar.client.command.PostBox.takeAttachment(delegate(com.quaretra.superstar.client.Client.NetworkHandler handle, System.Collections.Generic.List<com.quaretra.superstar.client.model.account.RecentProvide> list)
			{
				// On success the message is removed from Map locally and DisplayList is rebuilt
				// without a refetch; the server's RecentProvide list is converted for the
				// callback.
				if (handle.isSucceed)
				{
					// アタッチメント消去
					MessageControl.Map.Remove(objectID);
					// 消去による画面リストを再構築
					MessageControl.UpdateDisplayList();
					
					var provideList = ProvideControl.CreateList(list);
					
					if (callback != null)
					{
						callback(MessageControl.TAKE_ATTACHMENT_RESULT.Ok, provideList);
					}
				} else {
					// 通信エラーの表示は行わない。無通信状態でエラーが出るとエラー表示が何度も出て
					// うざくなるので。
					
					if (callback != null)
					{
						callback(MessageControl.TAKE_ATTACHMENT_RESULT.Except, null);
					}
				}
			},
			objectID);
		}

		// for Client.NetworkHandler
		public static void TakeAttachmentAll(System.Action<MessageControl.TAKE_ATTACHMENT_ALL_RESULT, System.Collections.Generic.List<ProvideControl.Provide>> callback)
		{
			com.quaretra.superstar.client.command.PostBox.takeAttachmentAll(delegate(com.quaretra.superstar.client.Client.NetworkHandler handle, System.Collections.Generic.List<com.quaretra.superstar.client.model.account.RecentProvide> list)
			{
				if (handle.isSucceed)
				{
					// 全部消しちまえ
					MessageControl.Map.Clear();
					MessageControl.UpdateDisplayList();
					
					var provideList = ProvideControl.CreateList(list);
					
					if (callback != null)
					{
						callback(MessageControl.TAKE_ATTACHMENT_ALL_RESULT.OK, provideList);
					}
				} else {
					// 通信エラーの表示は行わない。無通信状態でエラーが出るとエラー表示が何度も出て
					// うざくなるので。

					if (callback != null)
					{
						callback(MessageControl.TAKE_ATTACHMENT_ALL_RESULT.Except, null);
					}
				}
			});
		}
		
		
		// for Client.NetworkHandler
		public static void Delete(long objectID, System.Action<MessageControl.DELETE_RESULT> callback)
		{
			// Works like TakeAttachment: on success the message is removed locally and the list is
			// rebuilt, and on failure only Except is reported.
			com.quaretra.superstar.client.command.PostBox.delete(delegate(com.quaretra.superstar.client.Client.NetworkHandler handle)
			{
				if (handle.isSucceed)
				{
					// アタッチメント消去
					MessageControl.Map.Remove(objectID);
					// 消去による画面リストを再構築
					MessageControl.UpdateDisplayList();
					
					if (callback != null)
					{
						callback(MessageControl.DELETE_RESULT.Ok);
					}
				} else {
					// 通信エラーの表示は行わない。無通信状態でエラーが出るとエラー表示が何度も出て
					// うざくなるので。

					if (callback != null)
					{
						callback(MessageControl.DELETE_RESULT.Except);
					}
				}
			},
			objectID);
		}
	}
}
