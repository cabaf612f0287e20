/*
 * Builds a static table of diamond store products for the current login channel, keyed by storage
 * key, and queues each product image for download. From that table it builds a display list in
 * Index order, holding only products whose display term contains the current time. Open fills the
 * table and the list, and UpdateDisplayList can refresh the list later. Each Data also gives the
 * product code, a floating-point price and product names resolved through LocaleControl.
 */
using System.Collections.Generic;
using UnityEngine;
using com.quaretra.superstar.app.util;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.storage;

namespace com.quaretra.superstar.app.control.contents
{
	public class DiamondStoreControl
	{
		private const string CLASSNAME = "DiamondStoreControl";

		public static Dictionary<short, Data> Map { get; private set; }
		public static FastArray<Data> DisplayList { get; private set; }
		public static bool IsOpened { get; private set; }

		public static void Open()
		{
			Close();
			IsOpened = true;
			int channel = LoginControl.ChannelIdNumber;

			int capacity = Storage<short, DiamondStoreData>.Count;
			Map = new Dictionary<short, Data>(capacity);
			foreach (var kv in Storage<short, DiamondStoreData>.KeyValues)
			{
				if (kv.Value.targetChannel == channel)
				{ 
					Data d = new Data(kv.Value);
					// The key is the storage key, not Code or ProductCode, and Find expects that
					// same key.
					Map.Add(kv.Key, d);
					AssetControl.AddDownloadPath(d.ProductImageDownloadPath);
				}
			}
			UpdateDisplayList();
		}

		public static Data Find(short code)
		{
			Data foundValue;
			// IsOpened is tested first, so after Close this returns null without reading the null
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
				// One time value is shared by the whole pass, so all products are judged at the
				// same moment.
				var now = TimeControl.CurrentTime;
				int count = Map.Count;
				// Products are placed by Index, which should run from 0 to Count-1. Example: with
				// Count 2 and Indexes 0 and 5, index 5 is out of range and is logged and dropped,
				// and slot 1 stays null.
				Data[] table = new Data[count];
				foreach (Data d in Map.Values)
				{
					// Two products with the same Index leave only the one placed last.
					try { table[d.Index] = d; }
					catch (System.Exception e) { Debug.LogWarning(e); }
				}
				DisplayList = new FastArray<Data>(table.Length);
				for (int i = 0; i < table.Length; i++)
				{
					try
					{
						Data d = table[i];
						// A null slot throws here, and the warning below adds its slot number.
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
			DiamondStoreData Asset;
			public Data(DiamondStoreData asset)
			{
				Asset = asset;
			}

			public short Code { get { return Asset.code; } }
			public Term DisplayTerm { get { return TypeUtility.ToTerm(Asset, 5, -5); } }
			public int Index { get { return Asset.index; } }
			public int Quantity { get { return Asset.quantity; } }
			public int BonusQuantity { get { return Asset.bonusQuantity; } }
			public double Price { get { return Asset.price; } }
			public string ProductCode { get { return Asset.productCode; } }
			/// <summary>
			/// Each access resolves the name through LocaleControl again, so it follows whatever
			/// locale is current at the time.
			/// </summary>
			public string ProductName { get { return LocaleControl.GetString(Asset.productName); } }
			public string ProductNameForIap1 { get { return LocaleControl.GetString(Asset.productNameForIap1); } }
			public string ProductNameForIap2 { get { return LocaleControl.GetString(Asset.productNameForIap2); } }			
			string ProductImageURL { get { return Asset.productImage; } }
			string ProductImageFile { get { return AssetControl.MakeDiamondStoreImageFilePath(Code); } }

			/// <summary>
			/// Nothing here sets DisplayIndex; it starts at 0 until a caller assigns it.
			/// </summary>
			public int DisplayIndex { get; set; }// 상점 아이템의 출력 인덱스

			WWWFile.DownloadPath ProductImageDownloadPath_;
			public WWWFile.DownloadPath ProductImageDownloadPath
			{
				get
				{
					if (ProductImageDownloadPath_ == null)
					{
						// Created on first access and cached, so every later caller gets the same
						// instance.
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
