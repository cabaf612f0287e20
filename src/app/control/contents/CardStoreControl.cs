/*
 * Builds a static table of card store products for the current login channel, keyed by storage
 * key, and queues each product image for download. From that table it derives a display list in
 * Index order, holding only products whose display term contains the current time. Open fills the
 * table and builds the list. UpdateDisplayList can be called again later to refresh the list
 * against a newer time. Close drops both collections, after which Find returns null and
 * UpdateDisplayList does nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using com.quaretra.superstar.app.util;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;

namespace com.quaretra.superstar.app.control.contents
{
	public class CardStoreControl
	{
		private const string CLASSNAME = "CardStoreControl";

		public static Dictionary<short, Data> Map { get; private set; }
		public static FastArray<Data> DisplayList { get; private set; }
		public static bool IsOpened { get; private set; }

		public static void Open()
		{
			Close();
			IsOpened = true;
			int channel = LoginControl.ChannelIdNumber;

			int capacity = Storage<short, CardStoreData>.Count;
			Map = new Dictionary<short, Data>(capacity);
			foreach (var kv in Storage<short, CardStoreData>.KeyValues)
			{
				if (kv.Value.targetChannel == channel)
				{
					Data d = new Data(kv.Value);
					// The key is the storage key, not Code, and Find expects that same key.
					Map.Add(kv.Key, d);
					AssetControl.AddDownloadPath(d.ProductImageDownloadPath);
				}
			}
			UpdateDisplayList();
		}

		public static Data Find(short code)
		{
			Data foundValue;
			// IsOpened is tested first so a closed store returns null without reading the null
			// Map.
			if (IsOpened && Map.TryGetValue(code, out foundValue))
			{
				return foundValue;
			}
			return null;
		}

		public static void UpdateDisplayList()
		{
			if (IsOpened)
			{
				// The time is read once, so every product in this pass is tested against the same
				// moment.
				var now = TimeControl.CurrentTime;
				int count = Map.Count;
				// Each product goes into the slot given by its Index, so Indexes should run from 0
				// to Count-1. Example: Indexes 0, 2 and 3 with Count 3 put index 3 out of range,
				// which is logged and dropped, and leave slot 1 empty.
				Data[] table = new Data[count];
				foreach (Data d in Map.Values)
				{
					// A duplicate Index overwrites the product placed there earlier, with no
					// warning.
					try { table[d.Index] = d; }
					catch (System.Exception e) { Debug.LogWarning(e); }
				}
				DisplayList = new FastArray<Data>(table.Length);
				for (int i = 0; i < table.Length; i++)
				{
					try
					{
						Data d = table[i];
						// An empty slot is null here, so the call throws and is logged together
						// with that slot number.
						if (d.IsDisplayed(now))
							DisplayList.Add(d);
					}
					catch (System.Exception e)
					{
						Debug.LogWarning(e);
						Debug.LogWarning("IDX:" + i);
					}
				}
			}
		}

		public static void Close()
		{
			if (IsOpened)
			{
				IsOpened = false;
				Map = null;
				DisplayList = null;
			}
		}
		//------------------------------------------------------------------
		public class Data
		{
			CardStoreData Asset;
			public Data(CardStoreData asset)
			{
				Asset = asset;
			}

			public short Code { get { return Asset.code; } }
			/// <summary>
			/// Rebuilt from the asset on every access.
			/// </summary>
			public Term DisplayTerm { get { return TypeUtility.ToTerm(Asset, 5, -5); } }
			public int Index { get { return Asset.index; } }
			public int Quantity { get { return Asset.quantity; } }
			public int BonusQuantity { get { return Asset.bonusQuantity; } }
			public ItemCategory PaymentType { get { return Asset.paymentCategory; } }
			public int Price { get { return Asset.price; } }
			string ProductImageURL { get { return Asset.productImage; } }
			string ProductImageFile { get { return AssetControl.MakeCardStoreImageFilePath(Code); } }

			WWWFile.DownloadPath ProductImageDownloadPath_;
			public WWWFile.DownloadPath ProductImageDownloadPath
			{
				get
				{
					// Built on first access and cached, so each product hands one instance to
					// AssetControl.
					if (ProductImageDownloadPath_ == null)
					{
						ProductImageDownloadPath_ = new WWWFile.DownloadPath(ProductImageURL, ProductImageFile, UriQuery.ParseSimple(ProductImageURL), false);
					}
					return ProductImageDownloadPath_;
				}
			}

			public bool IsDisplayed(System.DateTime now)
			{
				return DisplayTerm.Contains(now);
			}
		}
	}
}
