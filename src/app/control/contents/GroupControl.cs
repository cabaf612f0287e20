/*
 * Keeps an in-memory table of group rows read from the GroupData storage, each wrapped in a Data
 * that links the group to its artists, and starts a background update of the groups' emblem
 * images. Open resets everything through Close and fills Map by storage key. It queues each
 * group's emblem download with AssetControl, puts the same objects into OrderList by row index,
 * then hands the emblem list to EmblemInfo. IsDone turns true only when that update reports back
 * for the latest Open. ArtistControl must already be open, because each Data reads
 * ArtistControl.Map while it is built.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace com.quaretra.superstar.app.control.contents
{
    using Emblem = com.quaretra.superstar.app.view.EmblemInfo;
    using ARTIST_CODE = System.Int16;
    using IMAGE_VER = System.String;
    using PositionType = com.quaretra.superstar.client.model.type.PositionType;
    using PICTURE_NO = System.Int32;
    using EMBLEM_BUILTIN_RES_ID = System.String;
    using GROUP_CODE = System.Int16;

    /// <summary>
    /// Static cache of group rows built from the GroupData storage. Open must run after ArtistControl is
    /// filled, because each Data reads ArtistControl.Map while it is built.
    /// </summary>
    public static class GroupControl
    {
        private const string CLASSNAME = "GroupControl";
        /// <summary>
        /// Counts Open calls. Each Open takes a new value, so callbacks from an earlier emblem
        /// update can tell they are stale.
        /// </summary>
        private static int OpenGeneration = 0;

        public static bool IsExistCard { get; set; }
        // 그룹문장
        public static Texture2D EmptyEmblemTexture = null;
        public static Texture2D LockEmblemTexture = null;
        public static Texture2D DaysEmblemTexture = null;

        /// <summary>
        /// Loads the three shared emblem textures from Resources. Each field stays null until this
        /// runs, and UnloadTextures releases them.
        /// </summary>
        public static void LoadTextures()
        {
            EmptyEmblemTexture = Resources.Load<Texture2D>("Texture/Emblems/empty");
            LockEmblemTexture = Resources.Load<Texture2D>("Texture/Emblems/lock");
            DaysEmblemTexture = Resources.Load<Texture2D>("Texture/Emblems/days");
        }

        public static void UnloadTextures()
        {
            // Each field is passed by ref so the helper can release the texture and update the
            // static field itself.
            com.quaretra.superstar.app.util.UnloadTexture.Unload(ref EmptyEmblemTexture);
            com.quaretra.superstar.app.util.UnloadTexture.Unload(ref LockEmblemTexture);
            com.quaretra.superstar.app.util.UnloadTexture.Unload(ref DaysEmblemTexture);
        }

        // メモ
        // - 実体がオープンしているかどうか
        public static bool IsOpened { get; private set; }
        // - すべて受信したかどうか
        public static bool IsDone { get; private set; }
        // - そうステート数値型キー値の辞書形態文字列を持つテーブル
        public static Dictionary<short, Data> Map { get; private set; }
        // - 単純にそのままデータを提供するリスト
        public static FastArray<Data> OrderList { get; private set; }

        // - 実体オープン
        public static void Open()
        {
            // Close runs first so a second Open discards the previous Map and OrderList instead of
            // adding duplicate keys to them.
            Close();
            IsOpened = true;
            IsDone = false;

            var count = com.quaretra.superstar.client.storage.Storage<short, com.quaretra.superstar.client.model.asset.GroupData>.Count;
            Map = new Dictionary<short, Data>(count);
            foreach (var kvPair in com.quaretra.superstar.client.storage.Storage<short, com.quaretra.superstar.client.model.asset.GroupData>.KeyValues)
            {
                var control = new Data(kvPair.Value);
                Map.Add(kvPair.Key, control);

                AssetControl.AddDownloadPath(control.EmblemImageDownloadPath);
            }
            // Slots are chosen by each row's Index, not by storage order, so a group whose index
            // is 3 lands at OrderList[3] whatever its key is.
            OrderList = new FastArray<Data>(count, count);
            foreach (var control in Map.Values)
            {
                OrderList[control.Index] = control;
            }

            var emblems = new List<Emblem>(Map.Count);
            foreach (var control in Map.Values)
            {
                // Groups with no emblem index are left out of the emblem update, though their
                // image path was still queued for download above.
                if (control.EmblemIndex != null)
                {
                    var emblem = control.EmblemImageDownloadPath;
                    if (emblem != null)
                    {
                        emblems.Add(new Emblem(control.EmblemBuiltInResId, control.Code, (int)control.EmblemIndex, emblem.Url()));
                    }
                }
            }
            IsDone = false;
            // The captured generation lets both lambdas detect staleness. If Open runs twice, the
            // first update's signal cancels because 1 != 2, and its completion callback leaves
            // IsDone alone, so only the second update can set it.
            var generation = ++OpenGeneration;
            Emblem.UpdateNewEmblems(
                new CancellableSignal(() => !IsOpened || generation != OpenGeneration, null, 1),
                WWWFile.ReadVersion(WWWFile.MakeVersionPath(AssetControl.PATH_FILE_ASSET_GROUP)),
                emblems,
                () => { if (generation == OpenGeneration) IsDone = true; });
        }

        /// <summary>
        /// 指定したコードを持つ GroupControl.Data を返します。
        /// </summary>
        public static Data Find(short code)
        {
            Data result;
            // Returns null when the table is closed or the code is unknown, so callers must check
            // the result.
            if (IsOpened && Map.TryGetValue(code, out result))
            {
                return result;
            }
            return null;
        }

        // - 実体クローズ
        public static void Close()
        {
            // The IsOpened guard makes repeated Close calls do nothing. A pending emblem update
            // sees IsOpened false through its cancel signal.
            if (IsOpened == true)
            {
                IsOpened = false;
                IsDone = false;
                Map = null;
                OrderList = null;
            }
        }

        /**
         * ステート情報管理クラス
         */
        public class Data
        {
            private com.quaretra.superstar.client.model.asset.GroupData Raw;

            // - フィールド
            private WWWFile.DownloadPath EmblemImageDownloadPath_;

            public Data(com.quaretra.superstar.client.model.asset.GroupData raw)
            {
                Raw = raw;
                // Both arrays are sized by the row's member count before the artists are scanned.
                ArtistList = new FastArray<ArtistControl.Data>((int)MemberCount, (int)MemberCount);
                Summary = new FastValueArray<PositionType>((int)MemberCount);
                // Each artist in ArtistControl is checked. Those whose GroupCode matches go into
                // ArtistList at their own Index, and their positions are added to Summary once
                // each, in first-seen order. For example, positions A, B, A give Summary A, B and
                // SummaryCount 2. Artists without a position are listed but add nothing to
                // Summary.
                foreach (var artist in ArtistControl.Map.Values)
                {
                    if (Code == artist.GroupCode)
                    {
                        ArtistList[artist.Index] = ArtistControl.Find(artist.Code);
                        if (artist.Position != null)
                        {
                            if (!Summary.Contains(artist.Position.Value))
                            {
                                Summary.Add(artist.Position.Value);
                            }
                        }
                    }
                }
            }

            // - 説明: そのまま行データを返します
            public short Code { get { return Raw.code; } }
            public Term DisplayTerm { get { return com.quaretra.superstar.app.util.TypeUtility.ToTerm(Raw, 5, -5); } }
            // - 説明: そのまま行データを返します
            public int Index { get { return Raw.index; } }
            // - 説明: アセットにローカリゼーションされた文字列を返します
            public string Name { get { return LocaleControl.GetString(Raw.localeName); } }
            // - 説明: そのまま行データを返します
            public short MemberCount { get { return Raw.memberCount; } }
            // - 説明: 紐づくデータは管理コントロールから返します
            public WWWFile.DownloadPath EmblemImageDownloadPath
            {
                get
                {
                    // Built once on first access from three parts: the row's emblem URL, a local
                    // file path derived from the group code, and a version parsed from the URL
                    // query. The result is then reused.
                    if (EmblemImageDownloadPath_ == null)
                    {
                        var url = Raw.emblemImage;
                        var path = AssetControl.MakeEmblemImageFilePath(Code);
                        var ver = UriQuery.ParseSimple(url);
                        EmblemImageDownloadPath_ = new WWWFile.DownloadPath(url, path, ver, false);
                    }
                    return EmblemImageDownloadPath_;
                }
            }
            // - 説明: そのまま行データを返します
            public short? EmblemIndex { get { return Raw.emblemIndex; } }
            // - 説明: そのまま行データを返します
            public string EmblemBuiltInResId { get { return Raw.emblemBuiltInResId; } }

            public FastArray<ArtistControl.Data> ArtistList { get; private set; }
            // - フィールド
            public FastValueArray<PositionType> Summary { get; private set; }

            // - 定義数
            public int SummaryCount { get { return Summary.Count; } }

            // - 説明: 指定グループコードと[実体の]グループはが一致するかどうかを評価します
            public bool IsGroup(GROUP_CODE code)
            {
                return Code == code;
            }
            // - 説明: 指定アーティストコードを持つアーティストのインデックスを返します
            // - 返却: 0<=result<size | 発見した|<0 | 発見しなかった
            public int GetArtistIndex(ARTIST_CODE code)
            {
                // The code is resolved through ArtistControl, so the result is that artist's Index
                // whichever group it is in. It is -1 when ArtistControl has no such artist.
                var data = ArtistControl.Find(code);
                if (data != null)
                {
                    return data.Index;
                }
                return -1;
            }
        }
    }
}
