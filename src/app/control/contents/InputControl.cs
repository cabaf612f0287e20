/*
 * Turns the InputCharRangeData rows into the allowed character ranges used by FenmevanString
 * validation, and clears them again on Close.
 */
namespace com.quaretra.superstar.app.control.contents
{
    // 入力制御コントロール
    public static class InputControl
    {
        // - 説明: 画面遷移間をまたがって利用したいデータや複数シーンから利用する状態はコントロールのキャッシュを用いるようにします
        private const string CLASSNAME = "InputControl";
        // - メモ
        // - 実体がオープンしているかどうか
        public static bool IsOpened { get; private set; }
        // - 実体オープン
        public static void Open()
        {
            Close();
            IsOpened = true;
            // Rows are read only when that storage is open; otherwise no range is added.
            if (com.quaretra.superstar.client.storage.Storage<short, com.quaretra.superstar.client.model.asset.InputCharRangeData>.IsOpened)
            {
                foreach (var data in com.quaretra.superstar.client.storage.Storage<short, com.quaretra.superstar.client.model.asset.InputCharRangeData>.Values)
                {
                    // Bounds are hex strings: "3040" and "309F" give 12352 and 12447. A range is
                    // added only when both bounds are nonzero and min is not above max.
                    var min = System.Convert.ToInt32(data.min, 16);
                    var max = System.Convert.ToInt32(data.max, 16);
                    if (min != 0 && max != 0 && min <= max)
                    {
                        FenmevanString.AddValidateDataRange(min, max);
                    }
                }
            }
        }

        // - 実体クローズ
        public static void Close()
        {
            if (IsOpened == true)
            {
                IsOpened = false;
                FenmevanString.ClearValidateData();
            }
        }
    }
}
