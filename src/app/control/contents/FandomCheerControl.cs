/*
 * Holds fandom cheer price entries read from Storage<short, FandomCheerData>, keyed by storage key
 * in Map. Open closes any previous index and rebuilds it; Find returns null while closed or for a
 * missing code. Data only forwards raw fields and exposes the record's type as a CheerType.
 */
namespace com.quaretra.superstar.app.control.contents {
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using com.quaretra.superstar.client.model.asset;
    using com.quaretra.superstar.client.model.type;
    using com.quaretra.superstar.client.storage;

    public class FandomCheerControl {
        // Fields
        private const string CLASSNAME = "FandomCheerControl";

        // Methods
        public static Data Find(short code) {
            Data data;
            // IsOpened is checked first because Close sets Map to null.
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
            // Calling Close first means repeated Open calls rebuild the map from current storage.
            // Map.Add throws if a key repeats.
            Close();
            IsOpened = true;
            int capacity = Storage<short, FandomCheerData>.Count;
            Map = new Dictionary<short, Data>(capacity);
            foreach (KeyValuePair<short, FandomCheerData> pair in Storage<short, FandomCheerData>.KeyValues) {
                Data item = new Data(pair.Value);
                Map.Add(pair.Key, item);
            }
        }

        // Properties
        public static bool IsOpened { get; private set; }

        public static Dictionary<short, Data> Map { get; private set; }

        // Nested Types
        public class Data {
            // Fields
            private FandomCheerData Asset;

            // Methods
            public Data(FandomCheerData asset) {
                Asset = asset;
            }

            // Properties
            public short Code => Asset.code;

            public int Price => Asset.price;

            public int Quantity => Asset.quantity;

            public int BonusQuantity => Asset.bonusQuantity;

            /// <summary>
            /// The raw type field is returned as stored, with no mapping or validation.
            /// </summary>
            public CheerType PaymentType => Asset.type;
        }
    }
}
