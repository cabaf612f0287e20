/*
 * Builds an in-memory artist table from the artist storage and serves lookups by code. Open
 * discards any previous table, wraps each stored artist in a Data object keyed by its code, and
 * registers that artist's four image download paths with AssetControl. Find returns entries only
 * while the table is open, and Close drops the table. Each Data keeps the raw artist record plus
 * its group record and resolves localized text through LocaleControl on every read. It builds each
 * download path once, on first access, and caches it.
 */
using System;
using System.Collections.Generic;
using GroupData = com.quaretra.superstar.client.model.asset.GroupData;
using ArtistData = com.quaretra.superstar.client.model.asset.ArtistData;
using PositionType = com.quaretra.superstar.client.model.type.PositionType;
using com.quaretra.superstar.app.control;
using ArtistStorage = com.quaretra.superstar.client.storage.Storage<short, com.quaretra.superstar.client.model.asset.ArtistData>;
using GroupStorage = com.quaretra.superstar.client.storage.Storage<short, com.quaretra.superstar.client.model.asset.GroupData>;

namespace com.quaretra.superstar.app.control.contents {
    /// <summary>
    /// Artist 관리
    /// </summary>
    public class ArtistControl {
        /// <summary>
        /// 클래스명
        /// </summary>
        private const String CLASSNAME = "ArtistControl";

        /// <summary>
        /// Artist Manager Information
        /// </summary>
        public ArtistControl() {
        }

        /// <summary>
        /// 오픈 상태
        /// </summary>
        public static bool IsOpened { get; private set; }

        /// <summary>
        /// Artist 정보
        /// </summary>
        public static Dictionary<Int16, Data> Map { get; private set; }

        /// <summary>
        /// Artist 정보 초기화
        /// </summary>
        public static void Open() {
            // Close runs first so that calling Open again rebuilds the table from scratch. Without
            // it the old entries would remain and Map.Add would throw on the repeated codes.
            Close();

            IsOpened = true;

            // 테이블 크기만큼 사전 확보
            int count = ArtistStorage.Count;
            // Capacity is preset to the storage count so that filling the map does not trigger
            // rehashing.
            Map = new Dictionary<short, Data>(count);

            var node = ArtistStorage.First;
            while(null != node) {
                var keyValue = node.Value;
                // The cursor moves on before the entry is processed. The loop ends when Next is
                // null.
                node = node.Next;

                var artistData = new ArtistControl.Data(keyValue.Value);
                // Keys must be unique, because Dictionary.Add throws ArgumentException on a
                // repeated key.
                Map.Add(keyValue.Key, artistData);

                // Reading each path property here forces its lazy creation. All four paths
                // therefore exist and are handed to AssetControl as soon as the table opens.
                AssetControl.AddDownloadPath(artistData.NameImageDownloadPath);
                AssetControl.AddDownloadPath(artistData.ProfileImageDownloadPath);
                AssetControl.AddDownloadPath(artistData.SmallEmptyImageDownloadPath);
                AssetControl.AddDownloadPath(artistData.LargeEmptyImageDownloadPath);
            }
        }

        /// <summary>
        /// Artist 정보 찾기
        /// </summary>
        public static Data Find(Int16 code) {
            Data artist;
            // IsOpened is tested first, so a lookup after Close, when Map is null, returns null
            // instead of dereferencing Map. An unknown code also gives null.
            return (IsOpened && Map.TryGetValue(code, out artist)) ? artist : null;
        }

        /// <summary>
        /// Artist 정보 정리
        /// </summary>
        public static void Close() {
            // The guard means Close does nothing when no table is open, so Open can call it
            // unconditionally.
            if(true == IsOpened) {
                IsOpened = false;
                Map = null;
            }
        }

        /// <summary>
        /// Artist 정보
        /// </summary>
        public class Data {
            private ArtistData Raw;
            private GroupData GroupRaw;
            private WWWFile.DownloadPath NameImageDownloadPath_;
            private WWWFile.DownloadPath ProfileImageDownloadPath_;
            private WWWFile.DownloadPath SmallEmptyImageDownloadPath_;
            private WWWFile.DownloadPath LargeEmptyImageDownloadPath_;

            public Data(ArtistData raw) {
                Raw = raw;
                // Raw must be assigned before this line, because GroupCode reads Raw.group to pick
                // the group record.
                GroupRaw = GroupStorage.Find(GroupCode);
            }

            /// <summary>
            /// ID
            /// </summary>
            public Int16 Code { get { return Raw.code; } }
            public Int32 Index { get { return Raw.index; } }
            /// <summary>
            /// 이름
            /// </summary>
            public String Name { get { return LocaleControl.GetString(Raw.localeName); } }
            /// <summary>
            /// 소속 그룹 CODE
            /// </summary>
            public Int16 GroupCode { get { return Raw.group; } }
            /// <summary>
            /// 개인 포지션
            /// </summary>
            public PositionType? Position { get { return Raw.position; } }
            /// <summary>
            /// 생일
            /// </summary>
            public String Birthday { get { return LocaleControl.GetString(Raw.birthday); } }
            /// <summary>
            /// 개인 데뷰
            /// </summary>
            public String Debut { get { return LocaleControl.GetString(Raw.debut); } }
            /// <summary>
            /// 앨범
            /// </summary>
            public String DebutAlbum { get { return LocaleControl.GetString(Raw.debutAlbum); } }
            /// <summary>
            /// 프로필 이미지 여부
            /// </summary>
            public bool IsProfileImage { get { return Raw.isProfileImage; } }

            /// <summary>
            /// 소속 그룹 이름
            /// </summary>
            public String GroupName { get { return LocaleControl.GetString(GroupRaw.localeName); } }
            /// <summary>
            /// URL, FilePath, Query를 점검하여 DownloadPath를 얻기.
            /// </summary>
            public WWWFile.DownloadPath NameImageDownloadPath {
                get {
                    // The path is built on first read and cached. The URL comes from the raw
                    // record, the local file path from AssetControl by artist code, and the query
                    // from parsing that same URL. The other three path properties follow this
                    // pattern, each with its own URL field and file-path maker.
                    if(null == NameImageDownloadPath_) {
                        String Url = Raw.nameImage;
                        String FilePath = AssetControl.MakeArtistNameImageFilePath(Code);
                        NameImageDownloadPath_ = new WWWFile.DownloadPath(Url, FilePath, UriQuery.ParseSimple(Url));
                    }

                    return NameImageDownloadPath_;
                }
            }
            /// <summary>
            /// URL, FilePath, Query를 점검하여 DownloadPath를 얻기.
            /// </summary>
            public WWWFile.DownloadPath ProfileImageDownloadPath {
                get {
                    if(null == ProfileImageDownloadPath_) {
                        String Url = Raw.profileImage;
                        String FilePath = AssetControl.MakeProfileImageFilePath(Code);
                        ProfileImageDownloadPath_ = new WWWFile.DownloadPath(Url, FilePath, UriQuery.ParseSimple(Url));
                    }

                    return ProfileImageDownloadPath_;
                }
            }
            /// <summary>
            /// URL, FilePath, Query를 점검하여 DownloadPath를 얻기.
            /// </summary>
            public WWWFile.DownloadPath SmallEmptyImageDownloadPath {
                get {
                    if(null == SmallEmptyImageDownloadPath_) {
                        String Url = Raw.emptyImageSmall;
                        String FilePath = AssetControl.MakeArtistSmallEmptyFilePath(Code);
                        SmallEmptyImageDownloadPath_ = new WWWFile.DownloadPath(Url, FilePath, UriQuery.ParseSimple(Url));
                    }

                    return SmallEmptyImageDownloadPath_;
                }
            }
            /// <summary>
            /// URL, FilePath, Query를 점검하여 DownloadPath를 얻기.
            /// </summary>
            public WWWFile.DownloadPath LargeEmptyImageDownloadPath {
                get {
                    if(null == LargeEmptyImageDownloadPath_) {
                        String Url = Raw.emptyImageLarge;
                        String FilePath = AssetControl.MakeArtistLargeEmptyFilePath(Code);
                        LargeEmptyImageDownloadPath_ = new WWWFile.DownloadPath(Url, FilePath, UriQuery.ParseSimple(Url));
                    }

                    return LargeEmptyImageDownloadPath_;
                }
            }
        }
    }
} // com.quaretra.superstar.app.control.contents
