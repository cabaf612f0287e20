/*
 * Holds fandom donation price entries read from Storage<short, FandomDonateData>, keyed by storage
 * key in Map. Open closes any previous index and rebuilds it from the current storage contents;
 * Find returns null while closed or for a missing code. Data forwards raw fields unchanged and
 * exposes the record's type as a plain int.
 */
namespace com.quaretra.superstar.app.control.contents {
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using com.quaretra.superstar.client.model.asset;
    using com.quaretra.superstar.client.storage;

    public class FandomDonateControl {
        // Fields
        private const string CLASSNAME = "FandomDonateControl";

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
            // Closing first makes Open repeatable, and Map.Add throws if a key repeats.
            Close();
            IsOpened = true;
            int capacity = Storage<short, FandomDonateData>.Count;
            Map = new Dictionary<short, Data>(capacity);
            foreach (KeyValuePair<short, FandomDonateData> pair in Storage<short, FandomDonateData>.KeyValues) {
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
            private FandomDonateData Asset;

            // Methods
            public Data(FandomDonateData asset) {
                Asset = asset;
            }

            // Properties
            public short Code => Asset.code;

            public int Price => Asset.price;

            public int Quantity => Asset.quantity;

            public int BonusQuantity => Asset.bonusQuantity;

            /// <summary>
            /// Exposed as an int instead of an enum, so callers compare raw numbers.
            /// </summary>
            public int PaymentType => Asset.type;
        }
    }
}
