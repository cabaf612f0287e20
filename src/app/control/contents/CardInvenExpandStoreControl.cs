/*
 * Builds a static table of card-inventory expansion products for the current login channel, keyed
 * by the expansion count each applies to. It also queues each product's large and small images for
 * download. Open must run before Find returns anything, and Close drops the table and the First
 * entry. Each Data wraps one stored asset record and reads its fields, display term and image
 * download paths from that record when asked.
 */
using System.Collections.Generic;
using UnityEngine;
using com.quaretra.superstar.app.util;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;

namespace com.quaretra.superstar.app.control.contents
{
	public class CardInvenExpandStoreControl
	{
		private const string CLASSNAME = "CardInvenExpandStoreControl";

		public static Dictionary<int, Data> Map { get; private set; }
		public static int DisplayCount { get; private set; }
		public static bool IsOpened { get; private set; }

		public static void Open()
		{
			// 킷을 구매할때 보유카드 inverntory count가 product별로 정해짐.
			Close();
			IsOpened = true;
			int channel = LoginControl.ChannelIdNumber;
			int capacity = Storage<short, CardInvenExpandStoreData>.Count;
			// Capacity counts every stored record, though only records for the current channel are
			// added.
			Map = new Dictionary<int, Data>(capacity);
			foreach (var kv in Storage<short, CardInvenExpandStoreData>.KeyValues)
			{
				// Records for other channels are skipped entirely, so Find never returns them and
				// their images are not queued.
				if (kv.Value.targetChannel == channel)
				{
					Data d = new Data(kv.Value);
					// The key is CurrentExpandCount, so two records for one channel with the same
					// expand count make Dictionary.Add throw and leave Open half done.
					Map.Add(d.CurrentExpandCount, d);
					AssetControl.AddDownloadPath(d.ProductImageDownloadPath);
					AssetControl.AddDownloadPath(d.ProductSmallImageDownloadPath);
				}
			}
			// DisplayCount becomes 1 whenever any record matched, even if none has expand count 0;
			// First is then null.
			if (Map.Count == 0) DisplayCount = 0;
			else
			{
				DisplayCount = 1;
				First = Find(0);
			}
		}
		public static Data First { get; private set; }
		public static Data Find(int currentExpandCount)
		{
			Data foundValue;
			// IsOpened is tested first, so a closed store returns null instead of reading the null
			// Map.
			if (IsOpened && Map.TryGetValue(currentExpandCount, out foundValue))
			{
				return foundValue;
			}
			return null;
		}

		public static void Close()
		{
			// Calling Close twice is harmless because the second call sees IsOpened false;
			// DisplayCount keeps its last value.
			if (IsOpened)
			{
				IsOpened = false;
				Map = null;
				First = null;
			}
		}
		//------------------------------------------------------------------
		public class Data
		{
			CardInvenExpandStoreData Asset;
			public Data(CardInvenExpandStoreData asset)
			{
				Asset = asset;
			}

			public short Code { get { return Asset.code; } }
			/// <summary>
			/// Rebuilt from the asset on every access, so each IsDisplayed call builds it again.
			/// </summary>
			public Term DisplayTerm { get { return TypeUtility.ToTerm(Asset, 5, -5); } }
			public int Index { get { return Asset.index; } }
			public int Quantity { get { return Asset.quantity; } }
			public int BonusQuantity { get { return Asset.bonusQuantity; } }
			public ItemCategory PaymentType { get { return Asset.paymentCategory; } }
			public int Price { get { return Asset.price; } }
			public int CurrentExpandCount { get { return Asset.currentExpandCount; } }
			string ProductImageURL { get { return Asset.productImage; } }
			string ProductImageFile { get { return AssetControl.MakeCardInvenExpandStoreImageFilePath(Code); } }

			string ProductSmallImageURL { get { return Asset.productSmallImage; } }
			string ProductSmallImageFile { get { return AssetControl.MakeCardInvenExpandStoreSmallImageFilePath(Code); } }


			WWWFile.DownloadPath ProductImageDownloadPath_;
			public WWWFile.DownloadPath ProductImageDownloadPath
			{
				get
				{
					// Built on first access and reused afterwards, so Open and later callers get
					// the same instance.
					if (ProductImageDownloadPath_ == null)
					{
						ProductImageDownloadPath_ = new WWWFile.DownloadPath(ProductImageURL, ProductImageFile, UriQuery.ParseSimple(ProductImageURL), false);
					}
					return ProductImageDownloadPath_;
				}
			}


			WWWFile.DownloadPath ProductSmallImageDownloadPath_;
			public WWWFile.DownloadPath ProductSmallImageDownloadPath
			{
				get
				{
					if (ProductSmallImageDownloadPath_ == null)
					{
						ProductSmallImageDownloadPath_ = new WWWFile.DownloadPath(ProductSmallImageURL, ProductSmallImageFile, UriQuery.ParseSimple(ProductSmallImageURL), false);
					}
					return ProductSmallImageDownloadPath_;
				}
			}

			public bool IsDisplayed(System.DateTime now)
			{
				return DisplayTerm.Contains(now);
			}
		}
	}
}
