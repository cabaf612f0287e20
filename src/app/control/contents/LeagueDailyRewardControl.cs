/*
 * Keeps the league daily reward rows from LeagueDailyRewardData storage in a Map keyed by storage
 * key. Each row is wrapped in a read-only Data that exposes its code, league class, grade,
 * quantity and item category. Open rebuilds the map through Close, Close drops it, and Find looks
 * up rows only while the table is open.
 */
using System.Collections.Generic;

namespace com.quaretra.superstar.app.control.contents
{
    using LEAGUEDAILY_CODE = System.Int16;
    using LEAGUE_CLASS = com.quaretra.superstar.client.model.type.LeagueDailyClass;
    using GRADE = System.Int32;
    using QUANTITY = System.Int32;
    using ITEMCATEGORY_TYPE = com.quaretra.superstar.client.model.type.ItemCategory;

    public class LeagueDailyRewardControl
    {
        // リーグデイリー報酬コントロール
        // - 説明: 画面遷移間をまたがって利用したいデータや複数シーンから利用する状態はコントロールのキャッシュを用いるようにします
        private const string CLASSNAME = "LeagueDailyRewardControl";

        // メモ
        // - そうステート数値型キー値の辞書形態文字列を持つテーブル
        public static Dictionary<short, Data> Map { get; private set; }
        // - 実体がオープンしているかどうか
        public static bool IsOpened { get; private set; }
        // - 実体オープン
        public static void Open()
        {
            // Close runs first so a second Open rebuilds the map instead of adding duplicate keys.
            Close();
            IsOpened = true;

            var count = com.quaretra.superstar.client.storage.Storage<short, com.quaretra.superstar.client.model.asset.LeagueDailyRewardData>.Count;
            Map = new Dictionary<short, Data>(count);
            foreach (var kvPair in com.quaretra.superstar.client.storage.Storage<short, com.quaretra.superstar.client.model.asset.LeagueDailyRewardData>.KeyValues)
            {
                var control = new Data(kvPair.Value);
                Map.Add(kvPair.Key, control);
            }
        }

        /// <summary>
        /// 指定したコードを持つ LeagueDailyRewardControl.Data を返します。
        /// </summary>
        public static Data Find(LEAGUEDAILY_CODE code)
        {
            Data result;
            // Returns null when the table is closed or the code has no row. The IsOpened check
            // comes first because Map is null after Close.
            if (IsOpened && Map.TryGetValue(code, out result))
            {
                return result;
            }
            return null;
        }

        // - 実体クローズ
        public static void Close()
        {
            // The IsOpened guard makes repeated Close calls do nothing, and Map stays null until
            // the next Open.
            if (IsOpened == true)
            {
                IsOpened = false;
                Map = null;
            }
        }

        /// <summary>
        /// Thin view over one storage row: each property reads the matching row field on every
        /// access.
        /// </summary>
        public class Data
        {
            // 行データ
            private com.quaretra.superstar.client.model.asset.LeagueDailyRewardData Asset;

            // ステート情報管理クラス
            public Data(com.quaretra.superstar.client.model.asset.LeagueDailyRewardData asset)
            {
                Asset = asset;
            }

            public LEAGUEDAILY_CODE Code { get { return Asset.code; } }
            public LEAGUE_CLASS LeagueClass { get { return Asset.leagueClass; } }
            public GRADE Grade { get { return Asset.grade; } }
            public QUANTITY Quantity { get { return Asset.quantity; } }
            public ITEMCATEGORY_TYPE ItemType { get { return Asset.itemCategory; } }
        }
    }
}
