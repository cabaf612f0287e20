/*
 * Loads fandom store products from Storage<short, FandomStoreData> into Map by storage key and
 * queues each product image with AssetControl for download. Each Data builds its download path on
 * first use from the image URL and a local file path derived from the product code, then reuses
 * that path. Find returns null while closed or for a missing code.
 */
namespace com.quaretra.superstar.app.control.contents {
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using com.quaretra.superstar.app.util;
    using com.quaretra.superstar.client.model.asset;
    using com.quaretra.superstar.client.model.type;
    using com.quaretra.superstar.client.storage;

    public class FandomStoreControl {
        // Fields
        private const string CLASSNAME = "FandomStoreControl";

        // Methods
        public static Data Find(short code) {
            Data data;
            if (IsOpened && Map.TryGetValue(code, out data)) {
                return data;
            }
            return null;
        }

        public static void Close() {
            if (IsOpened) {
                IsOpened = false;
                Map = null;
            }
        }

        public static void Open() {
            Close();
            IsOpened = true;
            int capacity = Storage<short, FandomStoreData>.Count;
            Map = new Dictionary<short, Data>(capacity);
            foreach (KeyValuePair<short, FandomStoreData> pair in Storage<short, FandomStoreData>.KeyValues) {
                Data item = new Data(pair.Value);
                Map.Add(pair.Key, item);
                // Reading ProductImageDownloadPath here creates and caches the path for every
                // product, with no validity check. ExtraResourceControl, by contrast, registers
                // only its valid entries.
                AssetControl.AddDownloadPath(item.ProductImageDownloadPath);
            }
        }

        // Properties
        public static bool IsOpened { get; private set; }

        public static Dictionary<short, Data> Map { get; private set; }

        // Nested Types
        public class Data {
            // Fields
            private FandomStoreData Asset;
            private WWWFile.DownloadPath ProductImageDownloadPath_;

            // Methods
            public Data(FandomStoreData asset) {
                Asset = asset;
            }

            // Properties
            public short Code => Asset.code;

            public int Price => Asset.price;

            public int Quantity => Asset.quantity;

            public int BonusQuantity => Asset.bonusQuantity;

            public int LevelLimit => Asset.levelLimit;

            public ItemCategory ItemType => Asset.paymentCategory;

            private string ProductImageURL => Asset.productImage;

            /// <summary>
            /// The local file name depends only on Code, so two records with the same code would
            /// map to the same file.
            /// </summary>
            private string ProductImageFile => AssetControl.MakeFandomStoreImageFilePath(Code);

            /// <summary>
            /// Built once and cached in ProductImageDownloadPath_. The image URL supplies both the
            /// remote address and the query passed through UriQuery.ParseSimple.
            /// </summary>
            public WWWFile.DownloadPath ProductImageDownloadPath => (ProductImageDownloadPath_ ?? (ProductImageDownloadPath_ = new WWWFile.DownloadPath(ProductImageURL, ProductImageFile, UriQuery.ParseSimple(ProductImageURL), false)));
        }
    }
}
