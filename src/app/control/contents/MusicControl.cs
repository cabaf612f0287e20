/*
 * Builds an in-memory index of music records from Storage<Int16, MusicData> and wraps each record
 * in a Data object. Data derives the chapter, group, stage index, colors and star conditions, and
 * builds download paths for the album image, main image, sound, preview sound and three difficulty
 * sequences. Open rebuilds Map from whatever Storage holds at that moment and registers only the
 * album image and preview sound paths with AssetControl. ChapterControl and GroupControl are read
 * while each Data is constructed, so their data has to be available before Open. GetData depends
 * on Open having run, because Map is null before Open and after Close.
 */
using com.quaretra.superstar.client.model;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;
using System.Collections.Generic;
using UnityEngine;

namespace com.quaretra.superstar.app.control.contents {
    using System;

    public static class MusicControl {
        private const string CLASSNAME = "MusicControl";

        /// <summary>
        /// Added to a record's publishedAt to give the end of OneDayLockTerm. A change only affects
        /// Data objects whose OneDayLockTerm has not been built yet, because each term is cached on
        /// first access.
        /// </summary>
        public static int LockTerm = 86400000;

        public static bool IsOpened {
            get;
            private set;
        }
        public static void Open() {
            // Closing first means a repeated Open drops the old Map and builds a new one, presized
            // to the current storage count.
            Close();
            IsOpened = true;

            var c = Storage<Int16, MusicData>.Count;
            Map = new Dictionary<Int16, Data>(c);
            foreach(var kv in Storage<Int16, MusicData>.KeyValues) {
                var data = new Data(kv.Value);
                Map.Add(kv.Key, data);
                // Only these two paths are queued at open time; the main image, full sound and
                // sequence paths are not registered here.
                AssetControl.AddDownloadPath(data.AlbumImageDownloadPath);
                AssetControl.AddDownloadPath(data.SoundPreviewDownloadPath);
            }
        }
        /// <summary>
        /// Clears Map only while open, so calling Close twice does nothing the second time and Open
        /// can call it unconditionally.
        /// </summary>
        public static void Close() {
            if(IsOpened) {
                IsOpened = false;
                Map = null;
            }
        }

        public static Dictionary<Int16, Data> Map {
            get;
            private set;
        }

        /// <summary>
        /// Negative codes return null without a lookup, and unknown codes also return null. Map
        /// must have been set by Open; otherwise TryGetValue runs on null and throws.
        /// </summary>
        public static Data GetData(Int16 code) {
            if(0 > code)
                return null;

            Data ret;
            if(Map.TryGetValue(code, out ret)) {
                return ret;
            }
            return null;
        }

        /// <summary>
        /// Wraps one MusicData record. Most values are read straight from Asset on each access.
        /// Chapter, group, index, colors, built-in flags and the star table are fixed in the
        /// constructor, and file paths are built lazily and then cached.
        /// </summary>
        public class Data {
            public Data(MusicData asset) {
                // Asset must be assigned first because every later step reads it through the code
                // properties.
                Asset = asset;
                Chapter = ChapterControl.GetData(ChapterCode);
                Group = GroupControl.Find(GroupCode);
                // Index places the stage on a running scale across chapters: a chapter whose
                // StageStart is 10 with Stage 3 gives Index 13. Chapter is dereferenced here, so
                // the chapter lookup has to return a record for this music's chapter code.
                Index = Chapter.StageStart + Stage;
                AlbumColorBg = UnityExtension.ToColor32(Asset.albumBgColor);
                AlbumColorFont = UnityExtension.ToColor32(Asset.albumFontColor);
                // Asking IsBuiltIn for each path forces the lazy DownloadPath getters, so the
                // image, sound and all three sequence paths are cached once construction ends.
                // These flags are computed once and never refreshed, and the album image and
                // preview sound get no such flag.
                IsBuiltIn_Image = WWWFile_DownloadPathExternalInterface.IsBuiltIn(ImageDownloadPath);
                IsBuiltIn_Sound = WWWFile_DownloadPathExternalInterface.IsBuiltIn(SoundDownloadPath);
                IsBuiltIn_SeqEasy = WWWFile_DownloadPathExternalInterface.IsBuiltIn(SeqDownloadPathEasy);
                IsBuiltIn_SeqNormal = WWWFile_DownloadPathExternalInterface.IsBuiltIn(SeqDownloadPathNormal);
                IsBuiltIn_SeqHard = WWWFile_DownloadPathExternalInterface.IsBuiltIn(SeqDownloadPathHard);

                // Each of the three difficulties gets exactly three conditions, taken in order
                // from the numbered type/value field pairs of the asset.
                StarDatas = new Dictionary<Difficult, StarAcquireData[]>();
                StarDatas.Add(Difficult.EASY, new StarAcquireData[] {
                    new StarAcquireData(Asset.easyStarAchieveType1, Asset.easyStarAchieveValue1),
                    new StarAcquireData(Asset.easyStarAchieveType2, Asset.easyStarAchieveValue2),
                    new StarAcquireData(Asset.easyStarAchieveType3, Asset.easyStarAchieveValue3)
                });
                StarDatas.Add(Difficult.NORMAL, new StarAcquireData[] {
                    new StarAcquireData(Asset.normalStarAchieveType1, Asset.normalStarAchieveValue1),
                    new StarAcquireData(Asset.normalStarAchieveType2, Asset.normalStarAchieveValue2),
                    new StarAcquireData(Asset.normalStarAchieveType3, Asset.normalStarAchieveValue3)
                });
                StarDatas.Add(Difficult.HARD, new StarAcquireData[] {
                    new StarAcquireData(Asset.hardStarAchieveType1, Asset.hardStarAchieveValue1),
                    new StarAcquireData(Asset.hardStarAchieveType2, Asset.hardStarAchieveValue2),
                    new StarAcquireData(Asset.hardStarAchieveType3, Asset.hardStarAchieveValue3)
                });
            }

            public MusicData Asset {
                get;
                private set;
            }

            public ChapterControl.Data Chapter {
                get;
                private set;
            }
            public GroupControl.Data Group {
                get;
                private set;
            }

            public Int16 Code {
                get { return Asset.code; }
            }
            public Int16 ChapterCode {
                get { return Asset.chapter; }
            }
            public Int16 GroupCode {
                get { return Asset.group; }
            }
            public int UnlockPrice {
                get { return Asset.unlockPrice; }
            }
            public Int16 Stage {
                get { return Asset.stage; }
            }
            public int Index {
                get;
                private set;
            }

            public Dictionary<Difficult, StarAcquireData[]> StarDatas {
                get;
                private set;
            }
            /// <summary>
            /// Pairs one star condition type with its value from the asset; as a struct it is
            /// stored by value inside the arrays.
            /// </summary>
            public struct StarAcquireData {
                public StarAchieveType Condition;
                public int Value;
                public StarAcquireData(StarAchieveType cond, int val) {
                    Condition = cond;
                    Value = val;
                }
            }

            public MusicType MusicType {
                get { return Asset.type; }
            }
            public string MusicName {
                get { return LocaleControl.GetString(Asset.localeName); }
            }
            public string DisplayGroupName {
                get { return LocaleControl.GetString(Asset.localeDisplayGroupName); }
            }

            public Color32 AlbumColorBg {
                get;
                private set;
            }
            public Color32 AlbumColorFont {
                get;
                private set;
            }

            private string AlbumImageUrl {
                get { return Asset.album; }
            }
            /// <summary>
            /// Null means not computed yet. Once set, it holds UriQuery.ParseSimple of the album
            /// URL and is passed as the version argument of the album DownloadPath.
            /// </summary>
            private string AlbumImageVer_;
            private string AlbumImageVer {
                get {
                    if(AlbumImageVer_ == null) {
                        AlbumImageVer_ = UriQuery.ParseSimple(AlbumImageUrl);
                    }
                    return AlbumImageVer_;
                }
            }
            private string AlbumImageFile_;
            private string AlbumImageFile {
                get {
                    if(AlbumImageFile_ == null) {
                        AlbumImageFile_ = AssetControl.MakeAlbumImageFilePath(Code);
                    }
                    return AlbumImageFile_;
                }
            }

            /// <summary>
            /// Built on first access from the URL, local file path and parsed version. The same
            /// instance is returned afterwards, so the path Open hands to AssetControl is the one
            /// later callers get.
            /// </summary>
            private WWWFile.DownloadPath AlbumImageDownloadPath_;
            public WWWFile.DownloadPath AlbumImageDownloadPath {
                get {
                    if(AlbumImageDownloadPath_ == null) {
                        AlbumImageDownloadPath_ = new WWWFile.DownloadPath(
                            AlbumImageUrl,
                            AlbumImageFile,
                            AlbumImageVer,
                            false
                        );
                    }
                    return AlbumImageDownloadPath_;
                }
            }

            private string ImageUrl {
                get { return Asset.image; }
            }
            /// <summary>
            /// Same caching scheme as the album image: parsed once from the image URL, then reused
            /// for ImageDownloadPath.
            /// </summary>
            private string ImageVer_;
            private string ImageVer {
                get {
                    if(ImageVer_ == null) {
                        ImageVer_ = UriQuery.ParseSimple(ImageUrl);
                    }
                    return ImageVer_;
                }
            }
            private string ImageFile_;
            private string ImageFile {
                get {
                    if(ImageFile_ == null) {
                        ImageFile_ = AssetControl.MakeMusicImageFilePath(Code);
                    }
                    return ImageFile_;
                }
            }
            private WWWFile.DownloadPath ImageDownloadPath_;
            public WWWFile.DownloadPath ImageDownloadPath {
                get {
                    if(ImageDownloadPath_ == null) {
                        ImageDownloadPath_ = new WWWFile.DownloadPath(
                            ImageUrl,
                            ImageFile,
                            ImageVer,
                            false
                        );
                    }
                    return ImageDownloadPath_;
                }
            }

            private string SeqUrlEasy {
                get { return Asset.seqEasy; }
            }
            private string SeqUrlNormal {
                get { return Asset.seqNormal; }
            }
            private string SeqUrlHard {
                get { return Asset.seqHard; }
            }
            private string SeqUrl(Difficult difficult) {
                switch(difficult) {
                    case Difficult.EASY:
                        return SeqUrlEasy;
                    case Difficult.NORMAL:
                        return SeqUrlNormal;
                    case Difficult.HARD:
                        return SeqUrlHard;
                }
                return null;
            }

            private string SeqVerEasy_;
            private string SeqVerEasy {
                get {
                    if(SeqVerEasy_ == null) {
                        SeqVerEasy_ = UriQuery.ParseSimple(SeqUrlEasy);
                    }
                    return SeqVerEasy_;
                }
            }
            private string SeqVerNormal_;
            private string SeqVerNormal {
                get {
                    if(SeqVerNormal_ == null) {
                        SeqVerNormal_ = UriQuery.ParseSimple(SeqUrlNormal);
                    }
                    return SeqVerNormal_;
                }
            }
            private string SeqVerHard_;
            private string SeqVerHard {
                get {
                    if(SeqVerHard_ == null) {
                        SeqVerHard_ = UriQuery.ParseSimple(SeqUrlHard);
                    }
                    return SeqVerHard_;
                }
            }

            private string SeqFileEasy_;
            private string SeqFileEasy {
                get {
                    if(SeqFileEasy_ == null) {
                        SeqFileEasy_ = AssetControl.MakeSeqEasyFilePath(Code);
                    }
                    return SeqFileEasy_;
                }
            }
            private string SeqFileNormal_;
            private string SeqFileNormal {
                get {
                    if(SeqFileNormal_ == null) {
                        SeqFileNormal_ = AssetControl.MakeSeqNormalFilePath(Code);
                    }
                    return SeqFileNormal_;
                }
            }
            private string SeqFileHard_;
            private string SeqFileHard {
                get {
                    if(SeqFileHard_ == null) {
                        SeqFileHard_ = AssetControl.MakeSeqHardFilePath(Code);
                    }
                    return SeqFileHard_;
                }
            }
            private string SeqFile(Difficult difficult) {
                switch(difficult) {
                    case Difficult.EASY:
                        return SeqFileEasy;
                    case Difficult.NORMAL:
                        return SeqFileNormal;
                    case Difficult.HARD:
                        return SeqFileHard;
                }
                return null;
            }

            /// <summary>
            /// Each difficulty has its own cached path built from that difficulty's URL, file path
            /// and version. The constructor already reads all three through the built-in checks.
            /// </summary>
            private WWWFile.DownloadPath SeqDownloadPathEasy_;
            public WWWFile.DownloadPath SeqDownloadPathEasy {
                get {
                    if(SeqDownloadPathEasy_ == null) {
                        SeqDownloadPathEasy_ = new WWWFile.DownloadPath(
                            SeqUrlEasy,
                            SeqFileEasy,
                            SeqVerEasy,
                            false
                        );
                    }
                    return SeqDownloadPathEasy_;
                }
            }
            private WWWFile.DownloadPath SeqDownloadPathNormal_;
            public WWWFile.DownloadPath SeqDownloadPathNormal {
                get {
                    if(SeqDownloadPathNormal_ == null) {
                        SeqDownloadPathNormal_ = new WWWFile.DownloadPath(
                            SeqUrlNormal,
                            SeqFileNormal,
                            SeqVerNormal,
                            false
                        );
                    }
                    return SeqDownloadPathNormal_;
                }
            }
            private WWWFile.DownloadPath SeqDownloadPathHard_;
            public WWWFile.DownloadPath SeqDownloadPathHard {
                get {
                    if(SeqDownloadPathHard_ == null) {
                        SeqDownloadPathHard_ = new WWWFile.DownloadPath(
                            SeqUrlHard,
                            SeqFileHard,
                            SeqVerHard,
                            false
                        );
                    }
                    return SeqDownloadPathHard_;
                }
            }
            /// <summary>
            /// Maps a difficulty to its cached path. Any value other than EASY, NORMAL or HARD
            /// yields null, so callers must handle null.
            /// </summary>
            public WWWFile.DownloadPath SeqDownloadPath(Difficult difficult) {
                switch(difficult) {
                    case Difficult.EASY:
                        return SeqDownloadPathEasy;
                    case Difficult.NORMAL:
                        return SeqDownloadPathNormal;
                    case Difficult.HARD:
                        return SeqDownloadPathHard;
                }
                return null;
            }

            private string SoundUrl {
                get { return Asset.sound; }
            }
            private string SoundVer_;
            private string SoundVer {
                get {
                    if(SoundVer_ == null) {
                        SoundVer_ = UriQuery.ParseSimple(SoundUrl);
                    }
                    return SoundVer_;
                }
            }
            private string SoundFile_;
            private string SoundFile {
                get {
                    if(SoundFile_ == null) {
                        SoundFile_ = AssetControl.MakeSoundFilePath(Code);
                    }
                    return SoundFile_;
                }
            }
            private WWWFile.DownloadPath SoundDownloadPath_;
            public WWWFile.DownloadPath SoundDownloadPath {
                get {
                    if(SoundDownloadPath_ == null) {
                        SoundDownloadPath_ = new WWWFile.DownloadPath(
                            SoundUrl,
                            SoundFile,
                            SoundVer,
                            false
                        );
                    }
                    return SoundDownloadPath_;
                }
            }

            private string SoundPreviewUrl {
                get { return Asset.previewSound; }
            }
            private string SoundPreviewVer_;
            private string SoundPreviewVer {
                get {
                    if(SoundPreviewVer_ == null) {
                        SoundPreviewVer_ = UriQuery.ParseSimple(SoundPreviewUrl);
                    }
                    return SoundPreviewVer_;
                }
            }
            private string SoundPreviewFile_;
            private string SoundPreviewFile {
                get {
                    if(SoundPreviewFile_ == null) {
                        SoundPreviewFile_ = AssetControl.MakeSoundPreviewFilePath(Code);
                    }
                    return SoundPreviewFile_;
                }
            }
            /// <summary>
            /// This and AlbumImageDownloadPath are the two paths Open registers with AssetControl.
            /// </summary>
            private WWWFile.DownloadPath SoundPreviewDownloadPath_;
            public WWWFile.DownloadPath SoundPreviewDownloadPath {
                get {
                    if(SoundPreviewDownloadPath_ == null) {
                        SoundPreviewDownloadPath_ = new WWWFile.DownloadPath(
                            SoundPreviewUrl,
                            SoundPreviewFile,
                            SoundPreviewVer,
                            false
                        );
                    }
                    return SoundPreviewDownloadPath_;
                }
            }

            /// <summary>
            /// Checks the main image, then the sound, then only the sequence for the requested
            /// difficulty. It logs a warning for the first missing resource and stops there. A
            /// difficulty not matched by the switch passes once image and sound are present. Album
            /// image and preview sound are not checked.
            /// </summary>
            public bool IsInstalled(Difficult difficult) {
                if(!IsInstalled_Image) {
                    Debug.LogWarning("RESOURCE_NOT_FOUND:IMAGE:" + Code + ", NEED:" + ImageDownloadPath);
                    return false;
                }
                if(!IsInstalled_Sound) {
                    Debug.LogWarning("RESOURCE_NOT_FOUND:SOUND:" + Code + ", NEED:" + SoundDownloadPath);
                    return false;
                }
                switch(difficult) {
                    case Difficult.EASY:
                        if(!IsInstalled_SeqEasy) {
                            Debug.LogWarning("RESOURCE_NOT_FOUND:EASY:" + Code + ", NEED:" + SeqDownloadPathEasy);
                            return false;
                        }
                        break;
                    case Difficult.NORMAL:
                        if(!IsInstalled_SeqNormal) {
                            Debug.LogWarning("RESOURCE_NOT_FOUND:NORMAL:" + Code + ", NEED:" + SeqDownloadPathNormal);
                            return false;
                        }
                        break;
                    case Difficult.HARD:
                        if(!IsInstalled_SeqHard) {
                            Debug.LogWarning("RESOURCE_NOT_FOUND:HARD:" + Code + ", NEED:" + SeqDownloadPathHard);
                            return false;
                        }
                        break;
                }
                return true;
            }
            /// <summary>
            /// Requires all five resources regardless of difficulty, stops at the first one missing
            /// and logs nothing.
            /// </summary>
            public bool IsInstalledAll {
                get {
                    if(!IsInstalled_Image)
                        return false;
                    if(!IsInstalled_Sound)
                        return false;
                    if(!IsInstalled_SeqEasy)
                        return false;
                    if(!IsInstalled_SeqNormal)
                        return false;
                    if(!IsInstalled_SeqHard)
                        return false;
                    return true;
                }
            }
            /// <summary>
            /// A built-in resource counts as installed without any existence check. Otherwise
            /// DownloadPathExists is queried on every read, and nothing is cached, so the result
            /// follows the current file state.
            /// </summary>
            public bool IsInstalled_Image {
                get { return IsBuiltIn_Image || WWWFile.DownloadPathExists(ImageDownloadPath, null); }
            }
            public bool IsInstalled_SeqEasy {
                get { return IsBuiltIn_SeqEasy || WWWFile.DownloadPathExists(SeqDownloadPathEasy, null); }
            }
            public bool IsInstalled_SeqNormal {
                get { return IsBuiltIn_SeqNormal || WWWFile.DownloadPathExists(SeqDownloadPathNormal, null); }
            }
            public bool IsInstalled_SeqHard {
                get { return IsBuiltIn_SeqHard || WWWFile.DownloadPathExists(SeqDownloadPathHard, null); }
            }
            public bool IsInstalled_Sound {
                get { return IsBuiltIn_Sound || WWWFile.DownloadPathExists(SoundDownloadPath, null); }
            }
            public bool IsBuiltIn_Image {
                get;
                private set;
            }
            public bool IsBuiltIn_SeqEasy {
                get;
                private set;
            }
            public bool IsBuiltIn_SeqNormal {
                get;
                private set;
            }
            public bool IsBuiltIn_SeqHard {
                get;
                private set;
            }
            /// <summary>
            /// Unmatched difficulties report false.
            /// </summary>
            public bool IsBuiltIn_Seq(Difficult difficult) {
                switch(difficult) {
                    case Difficult.EASY:
                        return IsBuiltIn_SeqEasy;
                    case Difficult.NORMAL:
                        return IsBuiltIn_SeqNormal;
                    case Difficult.HARD:
                        return IsBuiltIn_SeqHard;
                }
                return false;
            }
            public bool IsBuiltIn_Sound {
                get;
                private set;
            }
            private Term OneDayLockTerm_;
            /// <summary>
            /// Built on first access and then kept. When publishedAt has a value, the term runs
            /// from publishedAt to publishedAt plus LockTerm. With no publish time, both the start
            /// and the end passed to Term are null.
            /// </summary>
            public Term OneDayLockTerm {
                get {
                    if(OneDayLockTerm_ == null) {
                        if(Asset.publishedAt != null)
                            OneDayLockTerm_ = new Term(Asset.publishedAt, Asset.publishedAt + MusicControl.LockTerm, 5, -5);
                        else
                            OneDayLockTerm_ = new Term(Asset.publishedAt, null, 5, -5);
                    }
                    return OneDayLockTerm_;
                }
            }
            /// <summary>
            /// Delegates to Term.Contains with the time given, so the caller chooses the clock.
            /// </summary>
            public bool IsOneDayLocked(DateTime now) {
                return OneDayLockTerm.Contains(now);
            }

            public string Composer {
                get { return Asset.composer; }
            }
            private string[] Composers_;
            /// <summary>
            /// Never null once read. A null or empty composer gives a single empty string, a string
            /// without commas gives itself, and anything else is split on commas without trimming.
            /// For example "A,B" gives "A" and "B", while "A, B" gives "A" and " B".
            /// </summary>
            public string[] Composers {
                get {
                    if(Composers_ == null) {
                        if(string.IsNullOrEmpty(Asset.composer)) {
                            Composers_ = new string[] { string.Empty };
                        } else {
                            if(Asset.composer.IndexOf(',') == -1) {
                                Composers_ = new string[] { Asset.composer };
                            } else {
                                Composers_ = Asset.composer.Split(',');
                            }
                        }
                    }
                    return Composers_;
                }
            }
            /// <summary>
            /// An absent composer still yields one empty entry, so IsSoloComposed is true for music
            /// with no composer and IsCollaborationComposed needs at least one comma.
            /// </summary>
            public bool IsCollaborationComposed {
                get { return 1 < Composers.Length; }
            }
            public bool IsSoloComposed {
                get { return 1 == Composers.Length; }
            }
            /// <summary>
            /// Empty entries are skipped, so an empty name never matches. Comparison is exact and
            /// ordinal, so spacing and case must match the split entries.
            /// </summary>
            public bool IsContainsComposer(string composerName) {
                var l = Composers;
                for(var i = 0; l.Length > i; ++i) {
                    var c = l[i];
                    if(string.IsNullOrEmpty(c))
                        continue;
                    if(composerName == c)
                        return true;
                }
                return false;
            }

            public bool IsHidden {
                get { return Asset.isHidden; }
            }

            /// <summary>
            /// Returns the three-entry array built in the constructor itself, so element changes by
            /// one caller are seen by later callers. Difficulties other than the three filled ones
            /// give null.
            /// </summary>
            public StarAcquireData[] GetStarDatas(Difficult difficult) {
                StarAcquireData[] ret;
                if(StarDatas.TryGetValue(difficult, out ret)) {
                    return ret;
                }
                return null;
            }
        }
    }
}
