/*
 * Loads fandom level rows from storage into Map, keyed by level number. It copies each row's
 * cumulative experience into AccrueExpArray at index level minus one. GetLevel and GetTargetExp
 * read only that array, so Open must have run before either is called. Find returns null while
 * closed or for an unknown level.
 */
namespace com.quaretra.superstar.app.control.contents {
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using com.quaretra.superstar.client.model.asset;
    using com.quaretra.superstar.client.storage;

    public class FandomLevelControl {
        // Fields
        private const string CLASSNAME = "FandomLevelControl";

        // Methods
        public static Data Find(int level) {
            Data data;
            if (IsOpened && Map.TryGetValue(level, out data)) {
                return data;
            }
            return null;
        }

        public static int GetLevel(int accrueExp) {
            // Example with AccrueExpArray {0, 100, 300}: 300 or more returns 3, the top level. A
            // value of 150 matches the band from 100 to 299 at i = 1 and returns 2.
            if (accrueExp >= AccrueExpArray[AccrueExpArray.Length - 1]) {
                return AccrueExpArray.Length;
            }
            int level = 0;
            for (int i = 0; i < AccrueExpArray.Length; i++) {
                if ((accrueExp >= AccrueExpArray[i]) && (accrueExp < AccrueExpArray[i + 1])) {
                    return (level = i + 1);
                }
            }
            return level;
        }

        public static int GetTargetExp(int level) {
            if (level < AccrueExpArray.Length) {
                // Gives the experience span from level to level + 1. With {0, 100, 300}, level 2
                // gives 300 - 100 = 200, and level 3 or higher returns -1.
                return (AccrueExpArray[level] - AccrueExpArray[level - 1]);
            }
            return -1;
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
            int num = Storage<short, FandomLevelData>.Count;
            Map = new Dictionary<int, Data>(num);
            AccrueExpArray = new int[num];
            // Storage is walked as a linked list starting at First. Each key must lie between 1
            // and Count, because it indexes AccrueExpArray at key - 1.
            for (var node = Storage<short, FandomLevelData>.First; (null != node); node = node.Next) {
                KeyValuePair<short, FandomLevelData> pair = node.Value;
                Data item = new Data(pair.Value);
                int key = pair.Key;
                Map.Add(key, item);
                AccrueExpArray[key - 1] = item.Exp;
            }
        }

        // Properties
        public static bool IsOpened { get; private set; }

        public static Dictionary<int, Data> Map { get; private set; }

        public static int[] AccrueExpArray { get; private set; }

        // Nested Types
        public class Data {
            // Fields
            private FandomLevelData Asset;

            // Methods
            public Data(FandomLevelData asset) {
                Asset = asset;
            }

            // Properties
            public short Code => Asset.code;

            public int Exp => Asset.exp;

            public short MaxMember => Asset.maxMember;
        }
    }
}
