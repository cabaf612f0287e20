using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.view.main;
using com.quaretra.superstar.client;
using com.quaretra.superstar.client.command;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using StringBuilder = System.Text.StringBuilder;
using Type = System.Type;

namespace com.quaretra.superstar.app.control
{
    /// <summary>
    /// All members are static, so there is one pipeline per process. Calling Open while a run is
    /// active first closes that run, and every static field below is shared by the coroutines this
    /// class starts.
    /// </summary>
    public static class AssetControl
    {
        private const string CLASSNAME = "AssetControl";
        /// <summary>
        /// Tag passed to every Storage.Open call in this class. CloseAssetStorages disposes by this
        /// tag, so anything else registered under the same tag is disposed along with them.
        /// </summary>
        public  const string DisposeTag = "Asset";

        private static int MusicDownloadCount;

        /// <summary>
        /// Static initializers run in textual order, so each path below may only build on paths
        /// declared above it. PATH_FOLDER_DOCUMENT and PATH_FOLDER_TEMP are the two roots that
        /// Uninstall deletes.
        /// </summary>
        public static readonly string PATH_FOLDER_DOCUMENT = UnityPath.DocumentPath     + "/ss/";
        public static readonly string PATH_FOLDER_TEMP     = UnityPath.TempPath         + "/ss/";

        /// <summary>
        /// Built-in files come from Unity's streaming assets folder. It is separate from the
        /// document root, and Uninstall does not touch it.
        /// </summary>
        public static readonly string PATH_FOLDER_BUILTIN  = UnityEngine.Application.streamingAssetsPath + '/';
        /// <summary>
        /// data/ holds the encrypted tables, the saved context file and the CSV files, and image/
        /// holds the downloaded images.
        /// </summary>
        public static readonly string PATH_FOLDER_DATA     = PATH_FOLDER_DOCUMENT       + "data/";
        public static readonly string PATH_FOLDER_IMAGE    = PATH_FOLDER_DOCUMENT       + "image/";
        /// <summary>
        /// Temporary counterparts of data/ and image/ under the temp root; sbMusicRank at the end
        /// of the class is seeded with the temp data folder.
        /// </summary>
        public static readonly string PATH_FOLDER_TEMP_DATA = PATH_FOLDER_TEMP          + "data/";
        public static readonly string PATH_FOLDER_TEMP_IMAGE= PATH_FOLDER_TEMP          + "image/";

        // updated paths
        public static readonly string PATH_FILE_ASSETCONTEXT                    = PATH_FOLDER_DATA + "a.json";
        /// <summary>
        /// Each data table has a fixed file under the data folder. OnOpenStorage pairs these paths
        /// with the type names the server sends, and the server's version string decides whether
        /// the local copy is reused.
        /// </summary>
        public static readonly string PATH_FILE_ASSET_MUSIC                     = PATH_FOLDER_DATA + "msd.bin";
        public static readonly string PATH_FILE_ASSET_CARD                      = PATH_FOLDER_DATA + "cdd.bin";
        public static readonly string PATH_FILE_ASSET_ARTIST                    = PATH_FOLDER_DATA + "atd.bin";
        public static readonly string PATH_FILE_ASSET_CARD_GRADE_BONUS          = PATH_FOLDER_DATA + "cgd.bin";
        public static readonly string PATH_FILE_ASSET_CHAPTER                   = PATH_FOLDER_DATA + "cpd.bin";
        public static readonly string PATH_FILE_ASSET_GAME_CONFIG               = PATH_FOLDER_DATA + "gcd.bin";
        public static readonly string PATH_FILE_ASSET_GEM_NOTE                  = PATH_FOLDER_DATA + "gnd.bin";
        public static readonly string PATH_FILE_ASSET_GROUP                     = PATH_FOLDER_DATA + "grd.bin";
        public static readonly string PATH_FILE_ASSET_LANGUAGE                  = PATH_FOLDER_DATA + "lgd.bin";
        public static readonly string PATH_FILE_ASSET_LOCALE                    = PATH_FOLDER_DATA + "lcd.bin";
        public static readonly string PATH_FILE_ASSET_THEME                     = PATH_FOLDER_DATA + "tmd.bin";
        public static readonly string PATH_FILE_ASSET_CARD_SELL                 = PATH_FOLDER_DATA + "csd.bin";
        public static readonly string PATH_FILE_ASSET_CARD_INTENSIFY            = PATH_FOLDER_DATA + "cid.bin";
        public static readonly string PATH_FILE_ASSET_CARD_INTENSIFY_FAIL_BENEFIT
                                                                                = PATH_FOLDER_DATA + "cif.bin";
        public static readonly string PATH_FILE_ASSET_CARD_BALANCE              = PATH_FOLDER_DATA + "cbd.bin";
        public static readonly string PATH_FILE_ASSET_EXTRA_RESOURCE            = PATH_FOLDER_DATA + "erd.bin";
        public static readonly string PATH_FILE_ASSET_LEVEL                     = PATH_FOLDER_DATA + "lvd.bin";
        public static readonly string PATH_FILE_ASSET_INPUT_CHAR_RANGE          = PATH_FOLDER_DATA + "icd.bin";
        public static readonly string PATH_FILE_ASSET_HIDDEN_GAME               = PATH_FOLDER_DATA + "hgd.bin";
        public static readonly string PATH_FILE_ASSET_BAD_NICKNAME              = PATH_FOLDER_DATA + "bnd.bin";
        /// <summary>
        /// Format templates for the per-channel news table. The file template takes the channel
        /// number; the url template takes CdnAddress first and then the channel number. With
        /// channel 3, the url becomes CdnAddress + "ch/v1/news/3.json" and the file becomes
        /// data/ch/v1/3_nsd.bin.
        /// </summary>
        public static readonly string PATH_FILE_ASSET_NEWS              = PATH_FOLDER_DATA + "ch/v1/{0}_nsd.bin";
        public static readonly string PATH_URL_ASSET_NEWS               = "{0}ch/v1/news/{1}.json";
        public static readonly string PATH_FILE_ASSET_SCRIPT            = PATH_FOLDER_DATA + "scd.bin";
        public static readonly string PATH_FILE_ASSET_LEAGUE_WEEKLY_INFO= PATH_FOLDER_DATA + "lwi.bin";
        public static readonly string PATH_FILE_ASSET_LEAGUE_WEEKLY_REWARD
                                                                        = PATH_FOLDER_DATA + "lwr.bin";
        public static readonly string PATH_FILE_ASSET_LEAGUE_DAILY_REWARD
                                                                        = PATH_FOLDER_DATA + "ldr.bin";
        public static readonly string PATH_FILE_ASSET_LEAGUE_NPC        = PATH_FOLDER_DATA + "lnp.bin";
        public static readonly string PATH_FILE_ASSET_ATTENDANCE        = PATH_FOLDER_DATA + "add.bin";
        public static readonly string PATH_FILE_ASSET_ATTENDANCE_CONSECUTIVE
                                                                        = PATH_FOLDER_DATA + "acd.bin";
        public static readonly string PATH_FILE_ASSET_MISSION_DAILY     = PATH_FOLDER_DATA + "mdd.bin";
        public static readonly string PATH_FILE_ASSET_EVENT_STEP        = PATH_FOLDER_DATA + "esd.bin";
        public static readonly string PATH_FILE_ASSET_FANDOM_LEVEL      = PATH_FOLDER_DATA + "fld.bin";
        public static readonly string PATH_FILE_ASSET_FANDOM_CHEER      = PATH_FOLDER_DATA + "fcd.bin";
        public static readonly string PATH_FILE_ASSET_FANDOM_DONATE     = PATH_FOLDER_DATA + "fdd.bin";
        public static readonly string PATH_FILE_ASSET_FANDOM_STORE      = PATH_FOLDER_DATA + "fsd.bin";
        public static readonly string PATH_FILE_ASSET_FORCE_CLEAR       = PATH_FOLDER_DATA + "for.bin";
        public static readonly string PATH_FILE_ASSET_CARD_STORE        = PATH_FOLDER_DATA + "cds.bin";
        public static readonly string PATH_FILE_ASSET_CARD_INVEN_EXPAND_STORE
                                                                        = PATH_FOLDER_DATA + "ces.bin";
        public static readonly string PATH_FILE_ASSET_DIAMOND_STORE     = PATH_FOLDER_DATA + "dis.bin";
        public static readonly string PATH_FILE_ASSET_HEADPHONE_STORE   = PATH_FOLDER_DATA + "hps.bin";
        public static readonly string PATH_FILE_ASSET_RHYTHMPOINT_STORE = PATH_FOLDER_DATA + "rps.bin";
        public static readonly string PATH_FILE_ASSET_SUBSCRIBE_STORE   = PATH_FOLDER_DATA + "srs.bin";
        public static readonly string PATH_FILE_ASSET_BEGINNER_STORE    = PATH_FOLDER_DATA + "bgs.bin";
        public static readonly string PATH_FILE_ASSET_EVENT             = PATH_FOLDER_DATA + "evd.bin";
        public static readonly string PATH_FILE_ASSET_PURCHASE_POPUP    = PATH_FOLDER_DATA + "ppd.bin";

        /// <summary>
        /// Cached per-channel store tables go under store/&lt;ChannelId&gt;/ in this folder.
        /// OnOpenStorageFromCache_Download writes them after filtering the rows by channel.
        /// </summary>
        public static readonly string    PATH_FOLDER_DATA_STORE         = PATH_FOLDER_DATA + "store/";
        public static readonly string    PATH_FOLDER_IMAGE_ARTIST_NAME  = PATH_FOLDER_IMAGE + "artistName/";
        public static readonly string    PATH_FOLDER_IMAGE_ARTIST_EMPTY = PATH_FOLDER_IMAGE + "artistEmpty/";
        public static readonly string    PATH_FOLDER_IMAGE_ARTIST_PROFILE=PATH_FOLDER_IMAGE + "artistProfile/";
        public static readonly string    PATH_FOLDER_IMAGE_THEME_NAME   = PATH_FOLDER_IMAGE + "themeName/";
        public static readonly string    PATH_FOLDER_IMAGE_CARD         = PATH_FOLDER_IMAGE + "card/";
        public static readonly string    PATH_FOLDER_IMAGE_INTENSIFY    = PATH_FOLDER_IMAGE + "intensify/";
        public static readonly string    PATH_FOLDER_IMAGE_RESULT       = PATH_FOLDER_IMAGE + "result/";
        public static readonly string    PATH_FOLDER_IMAGE_GROUP_NAME   = PATH_FOLDER_IMAGE + "groupName/";
        /// <summary>
        /// The chained assignment also writes EmblemInfo.PATH_INSTALL_FOLDER. That happens only
        /// when this class's static initializer runs, so EmblemInfo holds the value only after
        /// AssetControl has first been touched.
        /// </summary>
        public static readonly string    PATH_FOLDER_IMAGE_EMBLEM       = view.EmblemInfo.PATH_INSTALL_FOLDER = PATH_FOLDER_IMAGE + "emblem/";
        public static readonly string    PATH_FOLDER_IMAGE_FORCE_CLEAR  = PATH_FOLDER_IMAGE + "forceClear/";
        public static readonly string    PATH_FOLDER_IMAGE_ALBUM        = PATH_FOLDER_IMAGE + "album/";
        public static readonly string    PATH_FOLDER_IMAGE_MUSIC        = PATH_FOLDER_IMAGE + "music/";
        public static readonly string    PATH_FOLDER_IMAGE_LEAGUE_TIP   = PATH_FOLDER_IMAGE + "leagueTip/";
        public static readonly string    PATH_FOLDER_IMAGE_NEWS         = PATH_FOLDER_IMAGE + "news/";
        public static readonly string    PATH_FOLDER_IMAGE_STORE        = PATH_FOLDER_IMAGE + "store/";
        public static readonly string    PATH_FOLDER_IMAGE_LOCALE       = PATH_FOLDER_IMAGE + "locale/";
        public static readonly string    PATH_FOLDER_IMAGE_HIDDEN       = PATH_FOLDER_IMAGE + "hidden/";
        public static readonly string    PATH_FOLDER_IMAGE_MESSAGE      = PATH_FOLDER_IMAGE + "message/";
        public static readonly string    PATH_FOLDER_IMAGE_TUTORIAL     = PATH_FOLDER_IMAGE + "tutorial/";
        public static readonly string    PATH_FOLDER_IMAGE_ICON         = PATH_FOLDER_IMAGE + "icon/";
        public static readonly string    PATH_FOLDER_IMAGE_FANDOM_STORE = PATH_FOLDER_IMAGE + "fandomStore/";
        public static readonly string    PATH_FOLDER_IMAGE_PURCHASE_POPUP = PATH_FOLDER_IMAGE + "purchasePopup/";

        /// <summary>
        /// Fixed image files in the emblem and store folders declared above; they use the same
        /// .i.bytes naming as the generated image paths below.
        /// </summary>
        public static readonly string PATH_FILE_EMBLEM_TITLE =
                PATH_FOLDER_IMAGE_EMBLEM + "title.i.bytes";
        public static readonly string PATH_FILE_EMBLEM_LOADING =
            view.EmblemInfo.PATH_INSTALL_CSV = PATH_FOLDER_IMAGE_EMBLEM + "loading.csv";
        public static readonly string PATH_FOLDER_STORE_PASS =
                PATH_FOLDER_IMAGE_STORE + "pass.i.bytes";
        public static readonly string PATH_FOLDER_STORE_UNLOCK =
                PATH_FOLDER_IMAGE_STORE + "unlock.i.bytes";
        /// <summary>
        /// Plain CSV files sit in data/ next to the encrypted tables, under fixed names.
        /// </summary>
        public static readonly string PATH_FILE_WORD_FILTER =
                PATH_FOLDER_DATA + "word_filter.csv";
        public static readonly string PATH_TUTORIAL_CSV =
                PATH_FOLDER_DATA + "tutorial_setting.csv";
        /// <summary>
        /// The myphoto, worldphoto and common profile images use fixed file names in the artist
        /// profile folder, next to the per-code and per-ranking profile images built further down.
        /// </summary>
        public static readonly string PATH_FILE_MY_PHOTO =
                PATH_FOLDER_IMAGE_ARTIST_PROFILE + "myphoto.i.bytes";
        public static readonly string PATH_FILE_WORLD_PHOTO =
                PATH_FOLDER_IMAGE_ARTIST_PROFILE + "worldphoto.i.bytes";
        public static readonly string PATH_FILE_COMMON_PHOTO =
                PATH_FOLDER_IMAGE_ARTIST_PROFILE + "common.i.bytes";

        /// <summary>
        /// The media folders sit directly under the document root, beside data/ and image/, so
        /// Uninstall removes them too.
        /// </summary>
        public static readonly string    PATH_FOLDER_VIDEO              = PATH_FOLDER_DOCUMENT + "video/";
        public static readonly string    PATH_FOLDER_SEQ                = PATH_FOLDER_DOCUMENT + "seq/";
        public static readonly string    PATH_FOLDER_SOUND              = PATH_FOLDER_DOCUMENT + "sound/";
        public static readonly string    PATH_FOLDER_SOUND_PREVIEW      = PATH_FOLDER_SOUND    + "preview/";

        /// <summary>
        /// 바이너리로 바꾸어 전달된 동기화구간 데이터소스팩이다. #.SYNCBG
        /// </summary>
        public static readonly string PATH_BUILTIN_SYNCBG = PATH_FOLDER_BUILTIN + "sync/sync.i.bytes";

        /// <summary>
        /// 로딩씬에서 꼭 필요한 바이너리로 바꾼 사운드효과를 담은 폴더.
        /// </summary>
        public static readonly string PATH_BUILTIN_SOUNDFX = PATH_FOLDER_BUILTIN + "soundfx/";
        /// <summary>
        /// 입력과는 관계없이 로딩씬에서 꼭 필요한 바이너리로 바꾼 배경사운드을 담은 폴더.
        /// </summary>
        public static readonly string PATH_BUILTIN_BGM = PATH_FOLDER_BUILTIN + "bgm/";
        
        /// <summary>
        /// Sound entries are bare file names with no folder, unlike the path fields above. Several
        /// entries share one file, so those actions play the same clip, and replacing that file
        /// changes all of them.
        /// </summary>
        public static readonly string SOUND_SELECT                = "easy.a.bytes";
        public static readonly string SOUND_CLOSE                 = "cancel.a.bytes";
        public static readonly string SOUND_DECIDE                = "decide.a.bytes";
        public static readonly string SOUND_CANCEL                = "cancel.a.bytes";
        public static readonly string SOUND_FAIL                  = "fail.a.bytes";
        public static readonly string SOUND_POP_NORMAL            = "popup.a.bytes";
        public static readonly string SOUND_POP_REWARD            = "bonus.a.bytes";
        public static readonly string SOUND_POP_SUCCESS           = "excellent.a.bytes";
        public static readonly string SOUND_POP_FAIL              = "popup.a.bytes";
        public static readonly string SOUND_NOTIFY                = "notification.a.bytes";

        public static readonly string SOUND_PAUSE                 = "cardselect.a.bytes";
        public static readonly string SOUND_RESUMEBEEP            = "resumebeep.a.bytes";
        public static readonly string SOUND_RAVE1                 = "rave1.a.bytes";
        public static readonly string SOUND_RAVE2                 = "rave1.a.bytes";
        public static readonly string SOUND_RAVE3                 = "rave1.a.bytes";
        public static readonly string SOUND_RAVE4                 = "rave4.a.bytes";
        public static readonly string SOUND_RAVE5                 = "rave4.a.bytes";
        public static readonly string SOUND_RAVEFAIL              = "ravefail.a.bytes";
        public static readonly string SOUND_CLOSESHUTTER          = "closeshutter.a.bytes";
        public static readonly string SOUND_GAMEOVER              = "gameover.a.bytes";
        public static readonly string SOUND_START                 = "start.a.bytes";
        public static readonly string SOUND_EASY                  = "easy.a.bytes";
        public static readonly string SOUND_NORMAL                = "easy.a.bytes";
        public static readonly string SOUND_HARD                  = "easy.a.bytes";
        public static readonly string SOUND_MISSION               = "cardselect.a.bytes";
        public static readonly string SOUND_LOADINGCHEER          = "loadingcheer.a.bytes";
        public static readonly string SOUND_RESULTCHEER           = "resultcheer.a.bytes";
        public static readonly string SOUND_RESULTSCORE2S         = "resultscore2s.a.bytes";
        public static readonly string SOUND_RESULTSCORE1S         = "resultscore1s.a.bytes";
        public static readonly string SOUND_GOOD                  = "excellent.a.bytes";
        public static readonly string SOUND_VERYGOOD              = "excellent.a.bytes";
        public static readonly string SOUND_EXCELLENT             = "excellent.a.bytes";
        public static readonly string SOUND_MISSIONFAILED         = "missionfailed.a.bytes";
        public static readonly string SOUND_NOMISS                = "nomiss.a.bytes";
        public static readonly string SOUND_PERFECTSTAGE          = "perfectstage.a.bytes";
        public static readonly string SOUND_NEWRECORD             = "bonus.a.bytes";
        public static readonly string SOUND_EQUIP                 = "equip.a.bytes";
        public static readonly string SOUND_UNEQUIP               = "cancel.a.bytes";
        public static readonly string SOUND_CARDSELECT            = "cardselect.a.bytes";
        public static readonly string SOUND_SLIDEGROUPLIST        = "slidegrouplist.a.bytes";
        public static readonly string SOUND_OPENNORMAL            = "opennormal.a.bytes";
        public static readonly string SOUND_OPENPREMIUM           = "openpremium.a.bytes";
        public static readonly string SOUND_RECIVEWIND            = "recivewind.a.bytes";
        public static readonly string SOUND_CARDRECIEVE           = "cardreceive.a.bytes";
        public static readonly string SOUND_POWERUP               = "easy.a.bytes";
        public static readonly string SOUND_POWERUPSUCCESS        = "powerupsuccess.a.bytes";
        public static readonly string SOUND_POWERUPFAIL           = "powerupfail.a.bytes";
        public static readonly string SOUND_STAR                  = "cardreceive.a.bytes";
        public static readonly string SOUND_DALCOM_LOGO           = "dalcom_logo.a.bytes";
        public static readonly string SOUND_BOUNS                 = "bouns.a.bytes";


        public static readonly string SOUND_EXP_LOOP                 = "exp_loop.a.bytes";
        public static readonly string SOUND_GEM_INGAME_OBTAIN        = "gem_ingame_obtain.a.bytes";
        public static readonly string SOUND_GEM_MUSICSLOT_LOOP       = "gem_musicslot_loop.a.bytes";
        public static readonly string SOUND_GEM_OBTAIN               = "gem_obtain.a.bytes";
        public static readonly string SOUND_GEM_POP                  = "gem_pop.a.bytes";
        public static readonly string SOUND_LEVEL_UP                 = "excellent.a.bytes";

        /// <summary>
        /// Background music entries are bare file names as well.
        /// </summary>
        public static readonly string BGM_MAIN                    = "bgm_main.a.bytes";
        public static readonly string BGM_RESULT                  = "bgm_result.a.bytes";
        public static readonly string BGM_SHOP                    = "bgm_shop.a.bytes";
        public static readonly string BGM_INVENTORY               = "bgm_cardlist.a.bytes";

        /// <summary>
        /// Gem images use this folder. sbGem below is seeded with it, so sbGem must stay declared
        /// after it.
        /// </summary>
        public static readonly string PATH_FOLDER_GEM = PATH_FOLDER_IMAGE + "gem/";

        public static readonly string PATH_FILE_GEM_JSON = PATH_FOLDER_GEM + "gd";

        /// <summary>
        /// Video paths under the document video folder. VIDEO_GEM names the same file as
        /// VIDEO_HARD, and only VIDEO_BUILTIN comes from streaming assets.
        /// </summary>
        public static readonly string VIDEO_EMPTY                 = PATH_FOLDER_VIDEO + "empty.webm";
        public static readonly string VIDEO_MAIN                  = PATH_FOLDER_VIDEO + "main.webm";
        public static readonly string VIDEO_EASY                  = PATH_FOLDER_VIDEO + "easy.webm";
        public static readonly string VIDEO_NORMAL                = PATH_FOLDER_VIDEO + "normal.webm";
        public static readonly string VIDEO_HARD                  = PATH_FOLDER_VIDEO + "hard.webm";
        public static readonly string VIDEO_GEM                   = PATH_FOLDER_VIDEO + "hard.webm";
        public static readonly string VIDEO_BUILTIN               = PATH_FOLDER_BUILTIN + "video/main_24.webm";

        /// <summary>
        /// 필터없이 다운로드되는 파일들의 배열이다.
        /// </summary>
        private static LinkedList<WWWFile.DownloadPath> DownloadPathList = null;

        /// <summary>
        /// Handle returned by CoroutineTaskManager for the running OnOpen. Close removes it, and
        /// OnOpen sets it to null itself when it reaches Done.
        /// </summary>
        private static UnityEngine.Coroutine Co_ = null;

        /// <summary>
        /// 다운로드파일의 목록에 경로를 추가한다.
        /// </summary>
        /// <param name="path"></param>
        public static void AddDownloadPath(WWWFile.DownloadPath path)
        {
            // Null paths are dropped here, although OnDownload also tolerates null values in the
            // list.
            if (path == null) { return; }

            // The list is created lazily, and ClearDownloadPaths sets it back to null. This lets
            // OnOpen tell "nothing queued" (null) apart from a queued batch.
            if (DownloadPathList == null) { DownloadPathList = new LinkedList<WWWFile.DownloadPath>(); }

            DownloadPathList.AddLast(path);
        }

        /// <summary>
        /// 다운로드파일의 목록을 초기화한다.
        /// </summary>
        public static void ClearDownloadPaths()
        {
            if (DownloadPathList != null)
            {
                // Once the reference is null, OnOpen takes the branch that sets the last progress
                // range to 1 instead of downloading.
                DownloadPathList.Clear();
                DownloadPathList = null;
            }
        }

        /// <summary>
        /// True from Open until Close. DownloadMusic builds its signal with a check that reads this
        /// flag.
        /// </summary>
        public static bool IsOpened { get; private set; }
        /// <summary>
        /// Overall progress across all phases, in 0..1. Only SetSubProgress and SetProgressRange
        /// change it, and Close resets it to 0.
        /// </summary>
        public static float Progress { get { return Progress_; }}
        /// <summary>
        /// Current phase of OnOpen. Callers poll it for Done or Except, and the public setter lets
        /// outside code change it too.
        /// </summary>
        public static STATE State { get; set; }

        /// <summary>
        /// 파일다운로드설정과 관계없이복사(박스모드)로 다운로드를 시도험 여부를 파악한다
        /// </summary>
        public static bool IsRequireTryDownload { get; private set; }

        /// <summary>
        /// 현재 파일 다운로드가 진행중인지를 파악한다.
        /// </summary>
        public static bool IsDownloading { get; private set; }

        /// <summary>
        /// Asset의 Bundle파일이 위치한 CDN주소를 파악한다.
        /// </summary>
        public static string CdnAddress { get; private set; }
        /// <summary>
        /// Set at the start of ParseCdnAddress, even when parsing fails, so only the first storage
        /// url of a run is ever parsed. Open resets it.
        /// </summary>
        private static bool IsParsedCdnAddress = false;

        /// <summary>
        /// Asset의 bundle파일이 위치한 CDN주소을 파싱한다.
        /// </summary>
        /// <param name="url">bundle의 url정보</param>
        private static void ParseCdnAddress(string url)
        {
            IsParsedCdnAddress = true;

            string a = "://";
            string b = "/";
            int at = url.IndexOf(a);
            if (at == -1)
            {
                UnityEngine.Debug.LogWarning("INVALID_CDN_ADDRESS#1:" + url);
                return;
            }
            // Skip past "://" so the next search starts inside the host.
            at += a.Length;
            at = url.IndexOf(b, at);
            if (at == -1)
            {
                UnityEngine.Debug.LogWarning("INVALID_CDN_ADDRESS#2:" + url);
                return;
            }
            // The slash after the host is skipped, and the next search finds the slash that ends
            // the first path segment; that segment stays in the address.
            at += b.Length;
            at = url.IndexOf(b, at);
            if (at == -1)
            {
                UnityEngine.Debug.LogWarning("INVALID_CDN_ADDRESS#3:" + url);
                return;
            }
            at += b.Length;

            // Substring(0, at) includes the trailing slash, so the news url template can append
            // its relative path directly.
            AssetControl.CdnAddress = url.Substring(0, at);
        }

        /// <summary>
        /// AssetControl을 시작한다.
        /// </summary>
        /// <param name="requireTryDownload"></param>
        public static void Open(bool requireTryDownload)
        {
            // Closing first makes Open restartable. It removes any running coroutine, closes the
            // controls, disposes tagged storages and zeroes progress before the new run starts.
            Close();

            IsOpened             = true;
            IsParsedCdnAddress   = false;
            // When true, every network load in this run waits until TryDownload is called, so no
            // download starts before that call.
            IsRequireTryDownload = requireTryDownload;
            IsDownloading        = false;
            // Installs the default response check used by WWWFile net locations. WWWValidChecker
            // accepts every response, so each load's own IsSucceed is what the code below
            // inspects.
            WWWFile.Location.NetDefaultValidChecker = WWWValidChecker;
            // OnOpen runs as one registered task and pumps each phase's enumerator itself. Its
            // handle is kept so Close can remove it.
            Co_ = CoroutineTaskManager.AddTask(OnOpen(new CancellableSignal(null)));
        }

        /// <summary>
        /// AssetControl을 종료한다.
        /// </summary>
        public static void Close()
        {
            // Teardown runs only after an Open, but State is reset to None in either case.
            if (IsOpened)
            {
                IsOpened = false;

                if (Co_ != null)
                {
                    CoroutineTaskManager.RemoveTask(Co_);
                    Co_ = null;
                }

                // Queued downloads from the closed run are discarded, so they are not carried into
                // the next Open.
                ClearDownloadPaths();

                // The controls are closed here, before the storages they read are disposed on the
                // next line.
                CloseAssetContents();

                CloseAssetStorages();
                
                // Zeroing both range ends makes the first SetProgressRange of the next run start
                // its range at 0.
                Progress_ = 0;
                ProgressBegin_ = 0;
                ProgressEnd_ = 0;
                // With Bundle dropped, a later Open must get the context again from the platform
                // or from the saved context file.
                Bundle = null;
                // OpenStorageFailed is reset so a storage failure in the closed run cannot fail
                // the next one.
                OpenStorageFailed = false;
                WWWFile.DownloadPath.ClearShared();
            }

            State = STATE.None;
        }

        // Bundle Asset
        public static AssetContext Bundle { get; set; }

        /// <summary>
        /// Accepts a url only if the text before its first colon, lowercased, starts with http or
        /// ftp. "HTTPS:x" passes as "https", "file:x" fails, and a null, empty or colon-less string
        /// fails. OnDownload hands this check to DownloadPath.CheckStatus.
        /// </summary>
        public static bool DownloadUrlChecker(string url)
        {
            if (string.IsNullOrEmpty(url)) { return false; }

            int at = url.IndexOf(':');
            if (at == -1) { return false; }

            // ToLower makes the scheme test case-insensitive. IndexOf(...) == 0 means "starts
            // with", so any scheme beginning with http or ftp is accepted.
            string protocol = url.Substring(0, at).ToLower();
            return (0 == protocol.IndexOf("http")) || (0 == protocol.IndexOf("ftp"));
        }

        public static bool WWWValidChecker(WWW www)
        {
            return true;
        }

        /// <summary>
        /// Progress_ is the published value. ProgressBegin_ and ProgressEnd_ bound the current
        /// phase, so sub-steps can report a local 0..1 fraction.
        /// </summary>
        private static float Progress_;
        private static float ProgressBegin_;
        private static float ProgressEnd_;

        /// <summary>
        /// Starts a new range where the previous one ended and snaps Progress_ to that start. After
        /// SetProgressRange(0.3667) and then SetProgressRange(0.4), the range is 0.3667..0.4 and
        /// Progress_ is 0.3667.
        /// </summary>
        private static void SetProgressRange(float end)
        {
            ProgressBegin_ = ProgressEnd_;
            Progress_      = ProgressBegin_;
            ProgressEnd_   = end;
        }

        /// <summary>
        /// Maps a local fraction into the current range and never lowers Progress_. In the range
        /// 0.3667..0.4, t = 0.5 gives 0.38335, and a later t = 0.2 leaves the value at 0.38335.
        /// Values of t outside 0..1 are clamped.
        /// </summary>
        private static void SetSubProgress(float t)
        {
            float progress = ProgressBegin_ + (ProgressEnd_ - ProgressBegin_) * Mathf.Clamp01(t);
            if (Progress_ < progress) { Progress_ = progress; }
        }

        /// <summary>
        /// Each phase is driven by hand with MoveNext, and its Current is yielded upward, so the
        /// whole pipeline stays one task. After every yield the shared signal is checked, and a
        /// cancel from any phase ends OnOpen without reaching Done.
        /// </summary>
        private static IEnumerator OnOpen(CancellableSignal signal)
        {
            SetProgressRange(0.01f);
            // State is set before each phase starts, so anything polling it sees the phase while
            // it runs.
            State = STATE.Network;
            IEnumerator ie = OnNetwork(signal);
            while (ie.MoveNext())
            {
                yield return ie.Current; if (CancellableSignal.IsCanceled(signal)) { yield break; }
            }

            // The extra frame between phases catches a cancel issued after a phase's last yield,
            // such as the storage phase's final failure check, before the next phase starts.
            yield return 0; if (CancellableSignal.IsCanceled(signal)) { yield break; }

            // The storage phase gets most of the non-download range, from 0.01 to 0.3667.
            SetProgressRange(0.3667f);
            State = STATE.OpenStorage;
            using (Rijndael cipher = Rijndael.Create())
            {
                ie = OnOpenStorage(signal);
                while (ie.MoveNext())
                {
                    yield return ie.Current; if (CancellableSignal.IsCanceled(signal)) { yield break; }
                }

                yield return 0; if (CancellableSignal.IsCanceled(signal)) { yield break; }
            }

            SetProgressRange(0.4f);
            State = STATE.OpenContents;
            // OpenContents runs only after the storages are filled. Its first work reads
            // Storage<short, LevelData>.Count, which the previous phase opened.
            ie = OnOpenContents(signal);
            while (ie.MoveNext()) { yield return ie.Current; if (CancellableSignal.IsCanceled(signal)) { yield break; } }

            yield return 0; if (CancellableSignal.IsCanceled(signal)) { yield break; }


            // Download batching splits the remaining 1 - Progress into steps of subCount/count of
            // it, one step per batch of up to 100 paths. With 450 paths at Progress 0.4, each step
            // is 100/450 * 0.6 = 0.1333, so the batch ends fall at 0.5333, 0.6667, 0.8 and 0.9333,
            // and the last batch of 50 ends at exactly 1.
            if (DownloadPathList != null)
            {
                int count    = DownloadPathList.Count;   // 전체수
                int subCount = 100;                      // 테스크사이에서 프로그래스를 참조하기위한 구간수

                float rate = (float)subCount / (float)count;
                float progress = Progress;
                float remain = 1f - progress;
                float rateByRemain = rate * remain;

                // State switches to Download only when a queue exists. Without one, State stays
                // OpenContents until Done.
                State = STATE.Download;
                // Each pass hands OnDownload up to subCount nodes, which it removes from the list
                // as it goes, so the loop ends when the list is empty.
                while (0 < DownloadPathList.Count)
                {
                    // Once 100 or fewer paths remain, this is the last batch, so its range ends at
                    // exactly 1 whatever the accumulated steps add up to.
                    if (DownloadPathList.Count <= subCount)
                    {
                        progress = 1f;
                    }
                    else
                    {
                        // Clamp01 keeps an accumulated range end from passing 1.
                        progress = Mathf.Clamp01(progress + rateByRemain);
                    }
                    // Each batch's range starts where the previous batch's range ended.
                    SetProgressRange(progress);

                    ie = OnDownload(signal, subCount);
                    while (ie.MoveNext()) { yield return ie.Current; if (CancellableSignal.IsCanceled(signal)) { yield break; } }
                }

                // The emptied list is dropped, so the next run starts without a queue.
                ClearDownloadPaths();
            }
            else
            {
                // With nothing queued, the last range is stretched to 1 and filled by the easing
                // loop below.
                SetProgressRange(1f);
            }

            // If the bar stopped short of the range end, it is eased toward it over 30 frames when
            // Progress is 0 and 15 frames when it is 1. At Progress 0.4 that is (int)Lerp(30, 15,
            // 0.4) = 24 frames of 1/24 steps. SetSubProgress ignores steps below the current
            // value, so only the remaining tail moves the bar.
            if (ProgressEnd_ > Progress)
            {
                int lastFrameCount = (int)Mathf.Lerp(30, 15, Progress);
                float dt = 1f / lastFrameCount;
                for (int i = 0; i < lastFrameCount; ++i)
                {
                    SetSubProgress(dt * i);
                    yield return 0; if (CancellableSignal.IsCanceled(signal)) { yield break; }
                }
            }

            // Forces the exact range end after easing, so the bar does not stay just below it.
            SetSubProgress(1f);
            yield return 0; if (CancellableSignal.IsCanceled(signal)) { yield break; }


            // The installed version is stored only when the whole pipeline gets here. A cancelled
            // or failed run leaves the previously stored value in place.
            InstalledAssetVersion = Client.assetVersion;
            State = STATE.Done;

            // Clearing the handle tells Close that there is no task left to remove.
            Co_ = null;
        }


        // NETWORK ================================================

        public static int InstalledAssetVersion
        {
            get
            {
                // Persisted in PlayerPrefs under ver_asset_i; it reads 0 when never written.
                // Uninstall's PlayerPrefs.DeleteAll clears it.
                return PlayerPrefs.GetInt("ver_asset_i", 0);
            }
            set
            {
                PlayerPrefs.SetInt("ver_asset_i", value);
            }
        }

        public static bool IsUpdating
        {
            // True whenever the client's current asset version differs from the last fully
            // installed one, for example 0 after Uninstall against any nonzero client version.
            get { return Client.assetVersion != AssetControl.InstalledAssetVersion; }
        }

        /// <summary>
        /// 네트워크에서 Asset번들을 갱신한다.
        /// </summary>
        /// <param name="signal"></param>
        private static IEnumerator OnNetwork(CancellableSignal signal)
        {
            // The platform reports through a callback, and this flag is cleared only on success.
            // On failure, the wait below ends through the cancelled signal instead.
            bool isWait = true;

            Platform.checkAssetBundle((handle, bundle) =>
            {
                // On success, Bundle takes whatever context was reported, null included.
                if (handle.isSucceed)
                {
                    isWait = false;
                    Bundle = bundle;

                    // A non-null context is saved as JSON to PATH_FILE_ASSETCONTEXT, which is
                    // where a later run's fallback below reads it from.
                    if (bundle != null)
                    {
                        string jsonText = null;
                        // A serialization error is only logged; jsonText then stays null for the
                        // write below.
                        try { jsonText = JsonConvert.SerializeObject(bundle); }
                        catch (Exception e) { UnityEngine.Debug.LogError(e); }

                        // A failed write cancels the run with State Except, even though Bundle
                        // already holds the new context.
                        try { FileControl.WriteAllText(PATH_FILE_ASSETCONTEXT, jsonText); }
                        catch (Exception e)
                        {
                            UnityEngine.Debug.LogWarning(PATH_FILE_ASSETCONTEXT);
                            UnityEngine.Debug.LogWarning(jsonText);
                            UnityEngine.Debug.LogError(e);

                            CancellableSignal.Cancel(signal);
                            State = STATE.Except;
                            return false;
                        }
                    }

                    return true;
                }

                // Any unsuccessful handle cancels the run and marks it Except; isWait stays true,
                // and the loop below exits through the signal check.
                CancellableSignal.Cancel(signal);
                State = STATE.Except;
                return false;
            }, -1);
            // If the callback fired synchronously inside checkAssetBundle, isWait is already false
            // and no frame is spent here.
            while (isWait)
            {
                yield return 0; if (CancellableSignal.IsCanceled(signal)) { yield break; }
            }

            // if the bundle is null, it uses lastly saved
            if (Bundle == null)
            {
                // A null Bundle after a successful check falls back to the context saved by an
                // earlier run. If that file is missing or unreadable, Client.assetVersion is set
                // to 0, the run is cancelled and State becomes Except.
                try { Bundle = JsonConvert.DeserializeObject<AssetContext>(FileControl.ReadAllText(PATH_FILE_ASSETCONTEXT)); }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogWarning("LOAD_ASSET_CONTEXT_FROM_FILECONTROL_FAILED:" + e);
                    Client.assetVersion = 0;

                    CancellableSignal.Cancel(signal);
                    State = STATE.Except;
                }
            }
        }


        // ASSET STORAGE PARSING =================================================

        // 저장소를 여는데 실패했는지를 파악한다.
        private static bool OpenStorageFailed;

        // 파일로 저장할때 암호화에 사용하는 인코더
        private static ICryptoTransform OpenStorageEncryptTransform;

        // 파일에서 파싱할때 복호화에 사용하는 인코더
        private static ICryptoTransform OpenStorageDecryptTransform;

        // 저장소를 파싱하기위해 파싱맵에 등록되는 기본파싱함수에 넘겨지는 파라미터
        private static OnOpenStorageParseDataParam OnOpenStorage_CurrentParseParam;
        /// <summary>
        /// One instance is shared by every parse task in a storage pass. OnOpenStorage refills it
        /// before pumping each task, and each task reads it into locals at its first step.
        /// </summary>
        public sealed class OnOpenStorageParseDataParam
        {
            public CancellableSignal  signal;
            public OnOpenStorageSubTaskHandle taskHandle;

            public string typenameFromServer;
            public string url;
            public string filePath;
            public string version;
            
            /// <summary>
            /// Holds the typed OnOpenStorageDefaultTaskParam or OnOpenStorageFromCacheTaskParam
            /// registered for the entry; each task casts it back to its own type.
            /// </summary>
            public object paramEx;
        }

        // 각 저장소의 파싱규칙을 가지는 클래스
        public sealed class OnOpenStorageParseData
        {
            /// <summary>
            /// Local file the table is loaded from and, for the default task, checked against the
            /// server version.
            /// </summary>
            public string filePath;
            /// <summary>
            /// An iterator created at registration but not yet started. It runs only when
            /// OnOpenStorage pumps it, and at most once, because its entry is removed from the map
            /// before it runs.
            /// </summary>
            public IEnumerator parseFunc;
            /// <summary>
            /// Typed extra parameters, copied into the shared param's paramEx just before the task
            /// starts.
            /// </summary>
            public object keepParamEx;
            public OnOpenStorageParseData(string filePath, IEnumerator parseFunc, object keepParamEx)
            {
                this.filePath    = filePath;
                this.parseFunc   = parseFunc;
                this.keepParamEx = keepParamEx;
            }
        }

        /// <summary>
        /// 저장소를 파싱하는 함수를 파싱규칙을 등록한다.
        /// </summary>
        /// <param name="parseMap"></param>
        /// <param name="typenameFromServer"></param>
        /// <param name="filePath"></param>
        /// <param name="getKey"></param>
        private static void PutParseData<K, V>(Dictionary<string, OnOpenStorageParseData> parseMap, string typenameFromServer, string filePath, Storage<K, V>.GetKeyCallback getKey) where V : class
        {
            // Calling OnOpenStorageDefaultTask<K, V>() only creates the iterator. Its body, which
            // reads OnOpenStorage_CurrentParseParam, does not run until the first MoveNext; by
            // then OnOpenStorage has filled that param for this entry.
            OnOpenStorageDefaultTaskParam<K, V> param = new OnOpenStorageDefaultTaskParam<K, V>(getKey);
            // Dictionary.Add throws on a repeated type name, so each server type name can be
            // registered only once.
            parseMap.Add(typenameFromServer, new OnOpenStorageParseData(filePath, OnOpenStorageDefaultTask<K, V>(), param));
        }

        /// <summary>
        /// 저장소를 파싱하는 서브 코루틴을 파싱규칙에 등록한다.
        /// </summary>
        /// <param name="parseMap"></param>
        /// <param name="typenameFromServer"></param>
        /// <param name="filePath"></param>
        /// <param name="getKey"></param>
        private static void PutParseData_Cached<K, V>(Dictionary<string, OnOpenStorageParseData> parseMap, string typenameFromServer, string filePath, Storage<K, V>.GetKeyCallback getKey, IsValidDataFunc<V> validChecker) where V : class
        {
            // Same as PutParseData, except that the task first tries the per-channel cache and, on
            // download, filters rows with validChecker before opening and caching them.
            OnOpenStorageFromCacheTaskParam<K, V> param = new OnOpenStorageFromCacheTaskParam<K, V>(getKey, validChecker);
            parseMap.Add(typenameFromServer, new OnOpenStorageParseData(filePath, OnOpenStorageFromCacheTask<K, V>(), param));
        }

        /// <summary>
        /// 저장소를 파싱하는 서브 코루틴을 실행한다.
        /// </summary>
        /// <param name="signal"></param>
        private static IEnumerator OnOpenStorage(CancellableSignal signal)
        {
            // The map goes from the type name the server uses in Bundle.context to the file path,
            // parse task and key selector for that table.
            Dictionary<string, OnOpenStorageParseData> parseMap = new Dictionary<string, OnOpenStorageParseData>(64);
            // Most tables are keyed by their short code field, and for most the server's name is
            // the C# type name.
            PutParseData<short, GameConfigData>(parseMap, typeof(GameConfigData).Name              , PATH_FILE_ASSET_GAME_CONFIG                    , (x) => x.code);
            PutParseData<short, LanguageData>(parseMap, typeof(LanguageData).Name                , PATH_FILE_ASSET_LANGUAGE                       , (x) => x.code);
            // LocaleData is the one table here keyed by an int, its code32 field.
            PutParseData<int, LocaleData>(parseMap, typeof(LocaleData).Name                  , PATH_FILE_ASSET_LOCALE                         , (x) => x.code32);
            PutParseData<short, ThemeData>(parseMap, typeof(ThemeData).Name                   , PATH_FILE_ASSET_THEME                          , (x) => x.code);
            PutParseData<short, ArtistData>(parseMap, typeof(ArtistData).Name                  , PATH_FILE_ASSET_ARTIST                         , (x) => x.code);
            PutParseData<short, GroupData>(parseMap, typeof(GroupData).Name                   , PATH_FILE_ASSET_GROUP                          , (x) => x.code);
            PutParseData<short, ChapterData>(parseMap, typeof(ChapterData).Name                 , PATH_FILE_ASSET_CHAPTER                        , (x) => x.code);
            PutParseData<short, MusicData>(parseMap, typeof(MusicData).Name                   , PATH_FILE_ASSET_MUSIC                          , (x) => x.code);
            PutParseData<short, CardGradeBonusData>(parseMap, typeof(CardGradeBonusData).Name          , PATH_FILE_ASSET_CARD_GRADE_BONUS               , (x) => x.code);
            PutParseData<short, CardBalanceData>(parseMap, typeof(CardBalanceData).Name             , PATH_FILE_ASSET_CARD_BALANCE                   , (x) => x.code);
            PutParseData<short, CardData>(parseMap, typeof(CardData).Name                    , PATH_FILE_ASSET_CARD                           , (x) => x.code);
            PutParseData<short, CardSellData>(parseMap, typeof(CardSellData).Name                , PATH_FILE_ASSET_CARD_SELL                      , (x) => x.code);
            PutParseData<short, CardIntensifyData>(parseMap, typeof(CardIntensifyData).Name           , PATH_FILE_ASSET_CARD_INTENSIFY                 , (x) => x.code);
            PutParseData<short, CardIntensifyFailBenefit>(parseMap, typeof(CardIntensifyFailBenefit).Name    , PATH_FILE_ASSET_CARD_INTENSIFY_FAIL_BENEFIT    , (x) => x.code);
            PutParseData<short, ExtraResourceData>(parseMap, typeof(ExtraResourceData).Name           , PATH_FILE_ASSET_EXTRA_RESOURCE                 , (x) => x.code);
            PutParseData<short, LevelData>(parseMap, typeof(LevelData).Name                   , PATH_FILE_ASSET_LEVEL                          , (x) => x.code);
            PutParseData<short, InputCharRangeData>(parseMap, typeof(InputCharRangeData).Name          , PATH_FILE_ASSET_INPUT_CHAR_RANGE               , (x) => x.code);
            PutParseData<short, HiddenGameData>(parseMap, typeof(HiddenGameData).Name              , PATH_FILE_ASSET_HIDDEN_GAME                    , (x) => x.code);
            PutParseData<short, ScriptData>(parseMap, typeof(ScriptData).Name                  , PATH_FILE_ASSET_SCRIPT                         , (x) => x.code);
            PutParseData<short, LeagueWeeklyInfoData>(parseMap, typeof(LeagueWeeklyInfoData).Name        , PATH_FILE_ASSET_LEAGUE_WEEKLY_INFO             , (x) => x.code);
            PutParseData<short, LeagueWeeklyRewardData>(parseMap, typeof(LeagueWeeklyRewardData).Name      , PATH_FILE_ASSET_LEAGUE_WEEKLY_REWARD           , (x) => x.code);
            PutParseData<short, LeagueDailyRewardData>(parseMap, typeof(LeagueDailyRewardData).Name       , PATH_FILE_ASSET_LEAGUE_DAILY_REWARD            , (x) => x.code);
            PutParseData<short, LeagueNpcData>(parseMap, typeof(LeagueNpcData).Name               , PATH_FILE_ASSET_LEAGUE_NPC                     , (x) => x.code);
            PutParseData<short, AttendanceData>(parseMap, typeof(AttendanceData).Name              , PATH_FILE_ASSET_ATTENDANCE                     , (x) => x.code);
            PutParseData<short, AttendanceConsecutiveData>(parseMap, typeof(AttendanceConsecutiveData).Name   , PATH_FILE_ASSET_ATTENDANCE_CONSECUTIVE         , (x) => x.code);
            PutParseData<short, MissionDailyData>(parseMap, typeof(MissionDailyData).Name            , PATH_FILE_ASSET_MISSION_DAILY                  , (x) => x.code);
            // Here the server name differs from the client type: entries named PromotionStepData
            // are parsed into EventStepData.
            PutParseData<short, EventStepData>(parseMap, "PromotionStepData"                      , PATH_FILE_ASSET_EVENT_STEP                     , (x) => x.code);
            PutParseData<short, FandomLevelData>(parseMap, typeof(FandomLevelData).Name             , PATH_FILE_ASSET_FANDOM_LEVEL                   , (x) => x.code);
            PutParseData<short, FandomCheerData>(parseMap, typeof(FandomCheerData).Name             , PATH_FILE_ASSET_FANDOM_CHEER                   , (x) => x.code);
            PutParseData<short, FandomDonateData>(parseMap, typeof(FandomDonateData).Name            , PATH_FILE_ASSET_FANDOM_DONATE                  , (x) => x.code);
            PutParseData<short, FandomStoreData>(parseMap, typeof(FandomStoreData).Name             , PATH_FILE_ASSET_FANDOM_STORE                   , (x) => x.code);
            PutParseData<short, PurchasePopupData>(parseMap, typeof(PurchasePopupData).Name           , PATH_FILE_ASSET_PURCHASE_POPUP                 , (x) => x.code);
            // BadNicknameData is not downloaded in this pass. It is opened directly with no array,
            // under the same dispose tag.
            Storage<short, BadNicknameData>.Open(null, (x) => x.code, DisposeTag);
            // The channel number is read once here and captured by each store filter, so rows
            // whose targetChannel differs are dropped when these tables are downloaded.
            int channel = LoginControl.ChannelIdNumber;
            PutParseData_Cached<short, CardStoreData>(parseMap, typeof(CardStoreData).Name                , PATH_FILE_ASSET_CARD_STORE                      , (x) => x.code, (v) => v.targetChannel == channel);
            PutParseData_Cached<short, CardInvenExpandStoreData>(parseMap, typeof(CardInvenExpandStoreData).Name     , PATH_FILE_ASSET_CARD_INVEN_EXPAND_STORE         , (x) => x.code, (v) => v.targetChannel == channel);
            PutParseData_Cached<short, DiamondStoreData>(parseMap, typeof(DiamondStoreData).Name             , PATH_FILE_ASSET_DIAMOND_STORE                   , (x) => x.code, (v) => v.targetChannel == channel);
            PutParseData_Cached<short, HeadphoneStoreData>(parseMap, typeof(HeadphoneStoreData).Name           , PATH_FILE_ASSET_HEADPHONE_STORE                 , (x) => x.code, (v) => v.targetChannel == channel);
            PutParseData_Cached<short, RhythmPointStoreData>(parseMap, typeof(RhythmPointStoreData).Name         , PATH_FILE_ASSET_RHYTHMPOINT_STORE               , (x) => x.code, (v) => v.targetChannel == channel);
            PutParseData_Cached<short, BeginnerStoreData>(parseMap, typeof(BeginnerStoreData).Name            , PATH_FILE_ASSET_BEGINNER_STORE                  , (x) => x.code, (v) => v.targetChannel == channel);
            PutParseData_Cached<short, SubscribeStoreData>(parseMap, typeof(SubscribeStoreData).Name           , PATH_FILE_ASSET_SUBSCRIBE_STORE                 , (x) => x.code, (v) => v.targetChannel == channel);
            // Server entries named PromotionData are parsed into EventData, again with a name that
            // differs from the client type.
            PutParseData_Cached<short, EventData>(parseMap, "PromotionData"                           , PATH_FILE_ASSET_FORCE_CLEAR                     , (x) => x.code, (v) => v.targetChannel == channel);
            PutParseData_Cached<short, ForceClearData>(parseMap, typeof(ForceClearData).Name               , PATH_FILE_ASSET_EVENT                           , (x) => x.code, (v) => v.targetChannel == channel);
            // One param object and one task handle serve every entry. The handle is cleared and
            // the fields are overwritten before each task.
            OnOpenStorageParseDataParam param = OnOpenStorage_CurrentParseParam = new OnOpenStorageParseDataParam();
            param.taskHandle = new OnOpenStorageSubTaskHandle();
            OpenStorageFailed = false;
            // The encryptor and decryptor are created once for the whole pass and read directly by
            // every task. They are dropped after the loop.
            OpenStorageEncryptTransform = CipherSimple.createEncryptor();
            OpenStorageDecryptTransform = CipherSimple.createDecryptor();

            // Each bundle entry gets an equal share of this phase's progress: with 40 entries,
            // each is 1/40 = 0.025. Entries without a parse rule are skipped without adding their
            // share, and the SetSubProgress(1) after the loop covers the gap.
            int    count         = Bundle.context.Count;
            int    current       = 0;
            float  progress      = 0;
            float  progressDelta = 1f/(float)count;
            var ie = Bundle.context.GetEnumerator();
            while (ie.MoveNext())
            {
                // Each entry pairs the server's type name with the url and version of that table's
                // file.
                var pair = ie.Current;
                AssetContext.Context context      = pair.Value;
                string               typename     = pair.Key;
                OnOpenStorageParseData parseData;
                // Type names the client has no rule for are ignored. Rules the bundle never
                // mentions never run, so those storages stay unopened.
                if (!parseMap.TryGetValue(typename, out parseData))
                {
                    continue;
                }

                // The rule is removed before it runs, so any later entry with the same name is
                // skipped and each stored iterator is started at most once.
                parseMap.Remove(typename);

                param.signal             = signal;
                // The handle's progress only rises, so it must be reset to 0 for each new task.
                param.taskHandle.Clear();
                param.typenameFromServer = typename;
                // The download url comes from the server's context, while the local file path
                // comes from the client's rule.
                param.url                = context.file;
                param.filePath           = parseData.filePath;
                // The server version travels as a string. Both tasks use it to decide whether the
                // local data is current.
                param.version            = context.version.ToString();
                param.paramEx            = parseData.keepParamEx;

                // The CDN base is taken from the url of the first entry that has a rule.
                if (!IsParsedCdnAddress) { ParseCdnAddress(param.url); }

                // Before each yield, the bar is set to this entry's base plus its share scaled by
                // the handle. For example, base 0.5, share 0.025 and handle 0.7 give 0.5175 of the
                // phase.
                var e = parseData.parseFunc;
                while (e.MoveNext())
                {
                    SetSubProgress(progress + progressDelta * param.taskHandle.Progress);
                    yield return e.Current; if (CancellableSignal.IsCanceled(signal)) { yield break; }
                }

                // 이 저장소까지 완료된 시점
                progress += progressDelta;
            }

            // last progress
            SetSubProgress(1f);
            // The phase is reported as full, and one frame passes, before the failure check below.
            yield return 0; if (CancellableSignal.IsCanceled(signal)) { yield break; }

            // 해제
            OpenStorageEncryptTransform = null;
            // Tasks read these transforms directly, so they are cleared only after every entry's
            // task has run to the end in the loop above.
            OpenStorageDecryptTransform = null;

            // 실패했다
            if (OpenStorageFailed)
            {
                // Only a failed load in OnOpenStorageDefaultTask sets OpenStorageFailed. A failed
                // parse opens the storage with no array, and a cached table that fails to download
                // just stays unopened, so neither of those ends the run.
                CancellableSignal.Cancel(signal);
                State = STATE.Except;
            }
        }

        /// <summary>
        /// 최신파일을 다운로드하여서 저장소를 파싱하는 코루틴
        /// </summary>
        private static IEnumerator OnOpenStorageDefaultTask<K, V>() where V : class
        {
            // 파라미터 분해
            OnOpenStorageParseDataParam param = OnOpenStorage_CurrentParseParam;
            // The task takes all its inputs from the shared param at its first step; nothing else
            // tells it which table it is loading.
            CancellableSignal             signal       = param.signal;
            OnOpenStorageSubTaskHandle    taskHandle   = param.taskHandle;
            string                        typename     = param.typenameFromServer;
            string                        url          = param.url;
            string                        filePath     = param.filePath;
            string                        version      = param.version;
            // The cast works because PutParseData stored an OnOpenStorageDefaultTaskParam with the
            // same K and V.
            OnOpenStorageDefaultTaskParam<K, V> paramEx = (OnOpenStorageDefaultTaskParam<K, V>)param.paramEx;
            Storage<K, V>.GetKeyCallback  getKey       = paramEx.getKey;

            // A table already on disk at this version loads without waiting. Otherwise
            // IsDownloading is raised and the task blocks until TryDownload clears
            // IsRequireTryDownload.
            if (!WWWFile.FileExists(filePath, version))
            {
                IsDownloading = true;
                while (IsRequireTryDownload)
                {
                    yield return 0; if (CancellableSignal.IsCanceled(signal)) { yield break; }
                }
            }

            // 저장소를 파일 또는 서버로부터 읽어들인다
            WWWFile.Result ret = WWWFile.LoadFrom_File_or_Location(WWWFile.TYPE.Text, filePath, version, WWWFile.Location.CreateNet(url), 48u, WWWFile.ORDER.Async, null);
            // This load fills the first half of the entry's share: at 60% loaded, the handle
            // reports 0.3.
            while (!ret.Value.IsDone)
            {
                taskHandle.SetProgress(ret.Value.Progress * 0.5f);
                yield return 0; if (CancellableSignal.IsCanceled(signal)) { yield break; }
            }

            // 다운로드가 실패했다
            if (!ret.Value.IsSucceed)
            {
                // A failed load marks the whole storage pass as failed, and OnOpenStorage cancels
                // the run once all entries have run.
                UnityEngine.Debug.LogWarning("LOAD_ASSET_DATA_FAILED:EXCEPT:" + ret.Value.Except + ", ERR:" + ret.Value.Error + ", URL:" + url + ", FILE:" + filePath);
                OpenStorageFailed = true;
                taskHandle.Complete();
                yield break;
            }

            // A successful load with no bytes completes the task without opening this storage.
            if (ret.Value.Bytes != null)
            {
                string jsonText = null;
                // The loaded text is decrypted with the shared decryptor. A decryption error is
                // only logged, and the resulting null skips opening the storage.
                try { jsonText = CipherSimple.decrypt(ret.Value.Utf8, OpenStorageDecryptTransform); }
                catch (Exception e) { UnityEngine.Debug.LogWarning(string.Format("{0}_DECRIPT_EXCEPT:{1}", typename, e)); }

                if (jsonText != null)
                {
                    JArray jarr = null;
                    try { jarr = JArray.Parse(jsonText); }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.LogWarning("OPEN_ASSET_EXCEPT#A:" + e);
                        UnityEngine.Debug.LogWarning("TYPE:" + typeof(V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson());
                        // A table that cannot be parsed is still opened, with no array, under the
                        // dispose tag, and the run continues.
                        Storage<K, V>.Open(null, getKey, DisposeTag);
                        taskHandle.Complete();
                        yield break;
                    }
                    // The parse and conversion steps raise the handle to 0.7 and 0.9, each
                    // followed by a frame, so the two steps fall in separate frames.
                    taskHandle.SetProgress(0.7f);
                    yield return 0; if (CancellableSignal.IsCanceled(signal)) { yield break; }

                    V[] array = null;
                    // Json.NET maps each element of the array onto a V; any exception there takes
                    // the same reopen-with-no-array path.
                    try { array = jarr.ToObject<V[]>(); }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.LogWarning("OPEN_ASSET_EXCEPT#B:" + e);
                        UnityEngine.Debug.LogWarning("TYPE:" + typeof(V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson());
                        Storage<K, V>.Open(null, getKey, DisposeTag);
                        taskHandle.Complete();
                        yield break;
                    }
                    taskHandle.SetProgress(0.9f);
                    yield return 0; if (CancellableSignal.IsCanceled(signal)) { yield break; }

                    // Storage.Open builds the table, with getKey choosing each row's key. If it
                    // throws, the storage is opened again with no array.
                    try { Storage<K, V>.Open(array, getKey, DisposeTag); }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.LogWarning("OPEN_ASSET_EXCEPT#C:" + e);
                        UnityEngine.Debug.LogWarning("TYPE:" + typeof(V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson());
                        Storage<K, V>.Open(null, getKey, DisposeTag);
                        taskHandle.Complete();
                        yield break;
                    }
                }
            }

            // Reached on success, and also after a decryption failure or a load with no bytes; in
            // those two cases the storage is never opened.
            taskHandle.Complete();
        }

        /// <summary>
        /// 캐싱된 신규파일이 있으면 우선적으로 읽어들이고
        /// 다운로드를 시도하여 최신파일로  파싱하는 코루틴
        /// </summary>
        private static IEnumerator OnOpenStorageFromCacheTask<K, V>() where V : class
        {
            // 파라미터 분해
            OnOpenStorageParseDataParam param = OnOpenStorage_CurrentParseParam;
            // Inputs come from the shared param, as in the default task, but paramEx here also
            // carries the channel filter.
            CancellableSignal             signal       = param.signal;
            OnOpenStorageSubTaskHandle    taskHandle   = param.taskHandle;
            string                        typename     = param.typenameFromServer;
            string                        url          = param.url;
            string                        filePath     = param.filePath;
            string                        version      = param.version;
            OnOpenStorageFromCacheTaskParam<K, V> paramEx = (OnOpenStorageFromCacheTaskParam<K, V>)param.paramEx;
            Storage<K, V>.GetKeyCallback  getKey       = paramEx.getKey;
            IsValidDataFunc<V>            validChecker = paramEx.validChecker;

            // The cache file is kept per channel id: a filePath ending in cds.bin with ChannelId
            // "A" is cached at data/store/A/cds.bin.
            string cachePath = string.Format("{0}{1}/{2}", PATH_FOLDER_DATA_STORE, LoginControl.ChannelId, Path.GetFileName(filePath));
            // The version read through WWWFile.MakeVersionPath(filePath), not a version kept with
            // the cache, decides whether the cache is current.
            string oldVersion = WWWFile.ReadVersion(WWWFile.MakeVersionPath(filePath));
            // 캐시된 파일이 있고 버전이 같다면 캐시된 파일을 사용한다.
            if (oldVersion != null && oldVersion == version && File.Exists(cachePath))
            {
                // Using the cache needs a recorded version equal to the server version and an
                // existing cache file. The cache was filtered when it was written, so validChecker
                // is not applied again.
                string bakedValue = null;
                bool loaded = true;
                try { bakedValue = File.ReadAllText(cachePath); }
                catch (Exception e) { loaded = false; UnityEngine.Debug.LogWarning(string.Format("{0}_LOAD_FROM_CACHE_EXCEPT#1:{1}", typename, e)); }

                // A read error clears loaded and falls through to the download below.
                if (loaded)
                {
                    string jsonText = null;
                    // Cached text is decrypted with the same shared decryptor as downloaded
                    // tables, and was written with the pass's shared encryptor.
                    try { jsonText = CipherSimple.decrypt(bakedValue, OpenStorageDecryptTransform); }
                    catch (Exception e) { loaded = false; UnityEngine.Debug.LogWarning(string.Format("{0}_LOAD_FROM_CACHE_EXCEPT#2:{1}", typename, e)); }

                    // A decryption error also falls through to the download. A cache that decrypts
                    // but fails to parse instead opens the storage with no array and stops without
                    // downloading.
                    if (jsonText != null)
                    {
                        JArray jarr = null;
                        try { jarr = JArray.Parse(jsonText); }
                        catch (Exception e)
                        {
                            UnityEngine.Debug.LogWarning("OPEN_ASSET_FROM_CACHE_EXCEPT#A:" + e);
                            UnityEngine.Debug.LogWarning("TYPE:" + typeof(V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson());
                            Storage<K, V>.Open(null, getKey, DisposeTag);
                            taskHandle.Complete();
                            yield break;
                        }
                        // Cached loads report 0.3 and then 0.4, and finish through Complete.
                        taskHandle.SetProgress(0.3f);
                        yield return 0; if (CancellableSignal.IsCanceled(signal)) { yield break; }

                        V[] array = null;
                        try { array = jarr.ToObject<V[]>(); }
                        catch (Exception e)
                        {
                            UnityEngine.Debug.LogWarning("OPEN_ASSET_FROM_CACHE_EXCEPT#B:" + e);
                            UnityEngine.Debug.LogWarning("TYPE:" + typeof(V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson());
                            Storage<K, V>.Open(null, getKey, DisposeTag);
                            taskHandle.Complete();
                            yield break;
                        }
                        taskHandle.SetProgress(0.4f);
                        yield return 0; if (CancellableSignal.IsCanceled(signal)) { yield break; }

                        try { Storage<K, V>.Open(array, getKey, DisposeTag); }
                        catch (Exception e)
                        {
                            UnityEngine.Debug.LogWarning("OPEN_ASSET_FROM_CACHE_EXCEPT#C:" + e);
                            UnityEngine.Debug.LogWarning("TYPE:" + typeof(V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson());
                            Storage<K, V>.Open(null, getKey, DisposeTag);
                            taskHandle.Complete();
                            yield break;
                        }
                        // A successful cache load ends the task here and skips the download.
                        taskHandle.Complete();
                        yield break;
                    }
                }
            }

            // 다운로드하여 최신파일로 만들고 캐쉬한다;
            var ie = OnOpenStorageFromCache_Download<K, V>(signal, taskHandle, cachePath, typename, url, filePath, version, getKey, validChecker);
            // Reached when there is no usable cache, or when the cache could not be read or
            // decrypted.
            while (ie.MoveNext()) { yield return ie.Current; if (CancellableSignal.IsCanceled(signal)) { yield break; } }

            // Complete only sets IsDone and Progress to 1, so calling it again after the helper
            // has already completed the handle changes nothing.
            taskHandle.Complete();
        }

        /// <summary>
        /// 최신 파일을 다운로드하여 저장소를 파싱하는 코루틴
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="taskHandle"></param>
        /// <param name="cachePath"></param>
        /// <param name="typename"></param>
        /// <param name="url"></param>
        /// <param name="filePath"></param>
        /// <param name="version"></param>
        /// <param name="getKey"></param>
        /// <param name="validChecker"></param>
        private static IEnumerator OnOpenStorageFromCache_Download<K, V>(CancellableSignal signal, OnOpenStorageSubTaskHandle taskHandle, string cachePath, string typename, string url, string filePath, string version, Storage<K, V>.GetKeyCallback getKey, IsValidDataFunc<V> validChecker) where V : class
        {
            // 캐시폴더를 보장한다
            string dirName = Path.GetDirectoryName(cachePath);
            // The per-channel cache folder is created before anything is written into it.
            if (!Directory.Exists(dirName)) { Directory.CreateDirectory(dirName); }

            // 서버로부터 파일을 읽어들인다.
            IsDownloading = true;
            // This path always waits for TryDownload, whether or not a file already exists at this
            // version.
            while (IsRequireTryDownload)
            {
                yield return 0; if (CancellableSignal.IsCanceled(signal)) { yield break; }
            }
            // Same load call as the default task. Its progress fills the first half of the handle.
            WWWFile.Result ret = WWWFile.LoadFrom_File_or_Location(WWWFile.TYPE.Text, filePath, version, WWWFile.Location.CreateNet(url), 48u, WWWFile.ORDER.Async, null);
            while (!ret.Value.IsDone)
            {
                taskHandle.SetProgress(0.5f * ret.Value.Progress);
                yield return 0; if (CancellableSignal.IsCanceled(signal)) { yield break; }
            }

            // 다운에 실패했다.
            if (!ret.Value.IsSucceed) { taskHandle.Complete(); yield break; }

            // Reaching here means the load succeeded. A failed load above completed the task
            // without opening the storage and, unlike the default task, without setting
            // OpenStorageFailed.
            string jsonText = null;
            try { jsonText = CipherSimple.decrypt(ret.Value.Utf8, OpenStorageDecryptTransform); }
            catch (Exception e) { UnityEngine.Debug.LogWarning(string.Format("{0}_LOAD_FROM_WWW_EXCEPT:{1}", typename, e)); taskHandle.Complete(); yield break; }

            JArray jarr = null;
            // Parse failures from here on open the storage with no array, and no cache is written.
            try { jarr = JArray.Parse(jsonText); }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning("OPEN_ASSET_FROM_NEW_CACHE_EXCEPT#A:" + e);
                UnityEngine.Debug.LogWarning("TYPE:" + typeof(V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson());
                Storage<K, V>.Open(null, getKey, DisposeTag);
                taskHandle.Complete();
                yield break;
            }
            taskHandle.SetProgress(0.7f);
            yield return 0; if (CancellableSignal.IsCanceled(signal)) { yield break; }

            V[] array = null;
            try { array = jarr.ToObject<V[]>(); }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning("OPEN_ASSET_FROM_NEW_CACHE_EXCEPT#B:" + e);
                UnityEngine.Debug.LogWarning("TYPE:" + typeof(V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson());
                Storage<K, V>.Open(null, getKey, DisposeTag);
                taskHandle.Complete();
                yield break;
            }
            // The handle reaches 0.75 before filtering, leaving 0.75..1 for opening the storage
            // and writing the cache.
            taskHandle.SetProgress(0.75f);
            yield return 0; if (CancellableSignal.IsCanceled(signal)) { yield break; }

            // 요구되지 않는 값들을 제거한다.
            try
            {
                if (validChecker != null)
                {
                    // Rows that fail validChecker are dropped; with channel 2, a row whose
                    // targetChannel is 5 is removed. A null checker keeps every row.
                    List<V> validList = new List<V>(array.Length);
                    foreach (V value in array)
                    {
                        if (validChecker(value)) { validList.Add(value); }
                    }

                    array = validList.ToArray();
                }
            }
            catch (Exception e) { UnityEngine.Debug.LogWarning("OPEN_ASSET_FROM_NEW_CACHE_EXCEPT#C:" + e); UnityEngine.Debug.LogWarning("TYPE:" + typeof(V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson()); Storage<K, V>.Open(null, getKey, DisposeTag); taskHandle.Complete(); yield break; }

            // The storage is opened with the filtered rows, and the same rows are cached
            // afterwards.
            try { Storage<K, V>.Open(array, getKey, DisposeTag); }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning("OPEN_ASSET_FROM_NEW_CACHE_EXCEPT#D:" + e);
                UnityEngine.Debug.LogWarning("TYPE:" + typeof(V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson());
                Storage<K, V>.Open(null, getKey, DisposeTag);
                taskHandle.Complete();
                yield break;
            }
            taskHandle.SetProgress(0.8f);
            yield return 0; if (CancellableSignal.IsCanceled(signal)) { yield break; }

            // The cache holds the filtered rows, serialized again and encrypted with the shared
            // encryptor, which is the form the cache branch above decrypts and parses.
            string bakedValue = CipherSimple.encrypt(JsonConvert.SerializeObject(array), OpenStorageEncryptTransform);
            // File.WriteAllText replaces any older cache file for this channel and table.
            File.WriteAllText(cachePath, bakedValue);
            
            taskHandle.Complete();
        }

        /// <summary>
        /// 동기방식으로 저장소를 연다.
        /// </summary>
        /// <param name="jsonText"></param>
        /// <param name="getKey"></param>
        /// <param name="filePath"></param>
        public static bool OpenStorage<K, V>(string jsonText, Storage<K, V>.GetKeyCallback getKey, string filePath = null) where V : class
        {

            // Synchronous form for callers outside the startup pass: it parses, converts and opens
            // in one call. Any exception from those steps is logged, the storage is opened with no
            // array, and false is returned.
            try
            {
                JArray jarr = JArray.Parse(jsonText);
                V[] array = jarr.ToObject<V[]>();
                OpenStorageManually(jsonText, jarr, array, getKey, filePath);
                return true;
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning(e);
                UnityEngine.Debug.LogWarning("TYPE:" + typeof(V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson());
                Storage<K, V>.Open(null, getKey, DisposeTag);
                return false;
            }
        }

        /// <summary>
        /// Opens the storage under DisposeTag from the already-converted array and getKey.
        /// </summary>
        public static void OpenStorageManually<K, V>(string jsonText, JArray jarr, V[] array, Storage<K, V>.GetKeyCallback getKey, string filePath = null) where V : class
        {
            Storage<K, V>.Open(array, getKey, DisposeTag);
        }

        /// <summary>
        /// Result passed to OpenStorageAsync's callback. Except means parsing or conversion threw;
        /// the storage is opened even then.
        /// </summary>
        public enum OPEN_STORAGE_ASYNC_RESULT
        {
              Ok = 0
            , Except = 1
        }

        /// <summary>
        /// 비동기 방식으로 저장소를 연다.
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="jsonText"></param>
        /// <param name="getKey"></param>
        /// <param name="callback"></param>
        /// <param name="filePath"></param>
        public static void OpenStorageAsync<K, V>(CancellableSignal signal, string jsonText, Storage<K, V>.GetKeyCallback getKey, Action<OPEN_STORAGE_ASYNC_RESULT> callback, string filePath = null) where V : class
        {
            // The coroutine is added without keeping its handle, so only the signal can stop it.
            CoroutineTaskManager.AddTask(OnOpenStorageAsync(signal, jsonText, getKey, callback, filePath));
        }

        /// <summary>
        /// 비동기 방식으로 저장소를 여는 코루틴
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="jsonText"></param>
        /// <param name="getKey"></param>
        /// <param name="callback"></param>
        /// <param name="filePath"></param>
        private static IEnumerator OnOpenStorageAsync<K, V>(CancellableSignal signal, string jsonText, Storage<K, V>.GetKeyCallback getKey, Action<OPEN_STORAGE_ASYNC_RESULT> callback, string filePath = null) where V : class
        {
            // A signal that is already cancelled ends the task before anything is opened, and the
            // callback is never invoked.
            if (CancellableSignal.IsCanceled(signal)) { yield break; }

            OPEN_STORAGE_ASYNC_RESULT ret = OPEN_STORAGE_ASYNC_RESULT.Ok;

            JArray jarr = null;
            V[] array = null;
            // Null or empty text skips parsing: the storage is opened with no array and the result
            // stays Ok.
            if (!string.IsNullOrEmpty(jsonText))
            {
                try { jarr = JArray.Parse(jsonText); }
                catch (Exception e) { UnityEngine.Debug.LogWarning(e); UnityEngine.Debug.LogWarning("TYPE:" + typeof(V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson()); ret = OPEN_STORAGE_ASYNC_RESULT.Except; }
                yield return 0; if (CancellableSignal.IsCanceled(signal)) { yield break; }
            }


            // Conversion runs only if parsing produced an array, and each step is followed by a
            // frame.
            if (jarr != null)
            {
                try { array = jarr.ToObject<V[]>(); }
                catch (Exception e) { UnityEngine.Debug.LogWarning(e); UnityEngine.Debug.LogWarning("TYPE:" + typeof(V).Name + ", DECRIPT IN:\n" + jsonText.FormatJson()); ret = OPEN_STORAGE_ASYNC_RESULT.Except; }
                yield return 0; if (CancellableSignal.IsCanceled(signal)) { yield break; }
            }

            // Every path that reaches here opens the storage, with no array if either step failed.
            Storage<K, V>.Open(array, getKey, DisposeTag);
            yield return 0; if (CancellableSignal.IsCanceled(signal)) { yield break; }

            // The callback runs one frame after the storage opens, and not at all if the signal is
            // cancelled in between.
            if (callback != null) { callback(ret); }
        }


        // CLOSE ASSET BUNDLE ====================
        public static void CloseAssetStorages()
        {
            // Disposes by DisposeTag, the tag that every Storage.Open call in this class passes.
            DisposeMap.DisposeAllByTag(DisposeTag);
        }


        // ASSET CONTENTS CONTROL ========================================

        private delegate bool OnOpenContentsCallback();

        /// <summary>
        /// 각 BundleData를 사용하는 컨트롤들을 시작한다.
        /// </summary>
        private static List<OnOpenContentsCallback> OpenAssetContents(CancellableSignal signal)
        {
            // OnOpenContents calls the current work once per frame and moves to the next work only
            // when it returns true, so a work that returns false is retried on the next frame.
            List<OnOpenContentsCallback> works = new List<OnOpenContentsCallback>(32);
            // Copies tuning values into the controls' static fields through ConfigControl.GetSafe;
            // each call gets the field's current value and a GameConfig key. This work runs first,
            // so the controls opened after it start with these values.
            works.Add(() =>
            {
                SystemControl      .RestartDelay            = ConfigControl.GetSafe(SystemControl      .RestartDelay           , GameConfig.TIMER_RESTART                             );
                NetworkControl       .TimeSyncCheckRange    = ConfigControl.GetSafe(NetworkControl       .TimeSyncCheckRange     , GameConfig.TIMER_TIME_SYNC                           );
                WordFilterControl    .ReplacedChar          = ConfigControl.GetSafe(WordFilterControl    .ReplacedChar           , GameConfig.FILTER_CHARACTOR                          );
                LoginControl         .NicknameMinLength     = ConfigControl.GetSafe(LoginControl         .NicknameMinLength      , GameConfig.NICKNAME_MINIMUM_LENGTH                   );
                LoginControl         .NicknameMaxLength     = ConfigControl.GetSafe(LoginControl         .NicknameMaxLength      , GameConfig.NICKNAME_MAXIMUM_LENGTH                   );
                LoginControl         .PasswordMinLength     = ConfigControl.GetSafe(LoginControl         .PasswordMinLength      , GameConfig.MIN_PASSWORD_COUNT                        );
                LoginControl         .PasswordMaxLength     = ConfigControl.GetSafe(LoginControl         .PasswordMaxLength      , GameConfig.MAX_PASSWORD_COUNT                        );
                UserControl          .NicknameChangeDiamondCost = ConfigControl.GetSafe(UserControl      .NicknameChangeDiamondCost , GameConfig.NICKNAME_CHANGE_DIAMOND_COST              );
                UserControl          .MaxCardInvenExpandCount = ConfigControl.GetSafe(UserControl         .MaxCardInvenExpandCount, GameConfig.MAX_EXPAND_CARD_INVENTORY                    );
                UserControl          .MaxRechagableHeadphone= ConfigControl.GetSafe(UserControl           .MaxRechagableHeadphone , GameConfig.MAX_RECHARGABBLE_HEADPHONE                   );
                UserControl          .HeadphoneChargeTermMs = ConfigControl.GetSafe(UserControl           .HeadphoneChargeTermMs  , GameConfig.HEADPHONE_RECHARGE_PERIOD                    );

                // MaxLevel is the number of LevelData rows loaded in the storage phase. An
                // exception is logged and leaves the old value.
                try { UserControl    .MaxLevel              = Storage<short, LevelData>.Count;                                                                                             }
                catch (Exception e) { UnityEngine.Debug.LogWarning(e); }
                
                // Judgement, balance, difficulty, fever and life-gauge values for the in-game view
                // follow, each read from its own GameConfig key.
                IngameView           .JudgementScoreMiss    = ConfigControl.GetSafe(IngameView           .JudgementScoreMiss     , GameConfig.JUDGEMENT_SCORE_MISS                      );
                IngameView           .JudgementScoreGood    = ConfigControl.GetSafe(IngameView           .JudgementScoreGood     , GameConfig.JUDGEMENT_SCORE_GOOD                      );
                IngameView           .JudgementScorePerfect = ConfigControl.GetSafe(IngameView           .JudgementScorePerfect  , GameConfig.JUDGEMENT_SCORE_PERFECT                  );
                IngameView           .JudgementScoreSuperPerfect = ConfigControl.GetSafe(IngameView      .JudgementScoreSuperPerfect, GameConfig.JUDGEMENT_SCORE_SPERFECT                 );
                
                IngameView           .CardBalanceValue      = ConfigControl.GetSafe(IngameView           .CardBalanceValue       , GameConfig.CARD_BALANCE_VALUE                        );
                IngameView           .NoteBalanceValue      = ConfigControl.GetSafe(IngameView           .NoteBalanceValue       , GameConfig.NOTE_BALANCE_VALUE                        );
                IngameView           .DifficultyBonusEasy   = ConfigControl.GetSafe(IngameView           .DifficultyBonusEasy    , GameConfig.DIFFICULT_BONUS_EASY                      );
                IngameView           .DifficultyBonusNormal = ConfigControl.GetSafe(IngameView           .DifficultyBonusNormal  , GameConfig.DIFFICULT_BONUS_NORMAL                    );
                IngameView           .DifficultyBonusHard   = ConfigControl.GetSafe(IngameView           .DifficultyBonusHard    , GameConfig.DIFFICULT_BONUS_HARD                      );

                IngameView           .FeverLevel_1_Score    = ConfigControl.GetSafe(IngameView           .FeverLevel_1_Score     , GameConfig.FEVER_LEVEL_SCORE_1                       );
                IngameView           .FeverLevel_2_Score    = ConfigControl.GetSafe(IngameView           .FeverLevel_2_Score     , GameConfig.FEVER_LEVEL_SCORE_2                       );
                IngameView           .FeverLevel_3_Score    = ConfigControl.GetSafe(IngameView           .FeverLevel_3_Score     , GameConfig.FEVER_LEVEL_SCORE_3                       );
                IngameView           .FeverLevel_4_Score    = ConfigControl.GetSafe(IngameView           .FeverLevel_4_Score     , GameConfig.FEVER_LEVEL_SCORE_4                       );
                IngameView           .FeverLevelEnterCount  = ConfigControl.GetSafe(IngameView           .FeverLevelEnterCount   , GameConfig.FEVER_LEVEL_ENTER_COUNT                   );
                IngameView           .FeverLevel_1_Enter    = ConfigControl.GetSafe(IngameView           .FeverLevel_1_Enter     , GameConfig.FEVER_LEVEL_ENTER_1                       );
                IngameView           .FeverLevel_2_Enter    = ConfigControl.GetSafe(IngameView           .FeverLevel_2_Enter     , GameConfig.FEVER_LEVEL_ENTER_2                       );
                IngameView           .FeverLevel_3_Enter    = ConfigControl.GetSafe(IngameView           .FeverLevel_3_Enter     , GameConfig.FEVER_LEVEL_ENTER_3                       );
                IngameView           .FeverLevel_4_Enter    = ConfigControl.GetSafe(IngameView           .FeverLevel_4_Enter     , GameConfig.FEVER_LEVEL_ENTER_4                       );
                IngameView           .FeverLevel_5_Enter    = ConfigControl.GetSafe(IngameView           .FeverLevel_5_Enter     , GameConfig.FEVER_LEVEL_ENTER_5                       );

                IngameView           .LifeGaugeMax          = ConfigControl.GetSafe(IngameView           .LifeGaugeMax           , GameConfig.LIFE_GAUGE                                );
                IngameView           .LifeGaugeEasyPenalty  = ConfigControl.GetSafe(IngameView           .LifeGaugeEasyPenalty   , GameConfig.LIFE_EASY_PENALTY                         );
                IngameView           .LifeGaugeEasyRecover  = ConfigControl.GetSafe(IngameView           .LifeGaugeEasyRecover   , GameConfig.LIFE_EASY_RECOVER                         );
                IngameView           .LifeGaugeEasyCardPenalty= ConfigControl.GetSafe(IngameView         .LifeGaugeEasyCardPenalty, GameConfig.LIFE_EASY_CARD_PENALTY                   );
                IngameView           .LifeGaugeEasyCardRecover= ConfigControl.GetSafe(IngameView         .LifeGaugeEasyCardRecover, GameConfig.LIFE_EASY_CARD_RECOVER                   );
                IngameView           .LifeGaugeNormalPenalty= ConfigControl.GetSafe(IngameView           .LifeGaugeNormalPenalty , GameConfig.LIFE_NORMAL_PENALTY                       );
                IngameView           .LifeGaugeNormalRecover= ConfigControl.GetSafe(IngameView           .LifeGaugeNormalRecover , GameConfig.LIFE_NORMAL_RECOVER                       );
                IngameView           .LifeGaugeNormalCardPenalty= ConfigControl.GetSafe(IngameView       .LifeGaugeNormalCardPenalty, GameConfig.LIFE_NORMAL_CARD_PENALTY               );
                IngameView           .LifeGaugeNormalCardRecover= ConfigControl.GetSafe(IngameView       .LifeGaugeNormalCardRecover, GameConfig.LIFE_NORMAL_CARD_RECOVER               );
                IngameView           .LifeGaugeHardPenalty  = ConfigControl.GetSafe(IngameView           .LifeGaugeHardPenalty   , GameConfig.LIFE_HARD_PENALTY                         );
                IngameView           .LifeGaugeHardRecover  = ConfigControl.GetSafe(IngameView           .LifeGaugeHardRecover   , GameConfig.LIFE_HARD_RECOVER                         );
                IngameView           .LifeGaugeHardCardPenalty= ConfigControl.GetSafe(IngameView         .LifeGaugeHardCardPenalty, GameConfig.LIFE_HARD_CARD_PENALTY                   );
                IngameView           .LifeGaugeHardCardRecover= ConfigControl.GetSafe(IngameView         .LifeGaugeHardCardRecover, GameConfig.LIFE_HARD_CARD_RECOVER                   );

                IngameView           .JudgementLifeGood     = ConfigControl.GetSafe(IngameView           .JudgementLifeGood      , GameConfig.LIFE_JUDGEMENT_GOOD                       );
                IngameView           .JudgementLifePerfect  = ConfigControl.GetSafe(IngameView           .JudgementLifePerfect   , GameConfig.LIFE_JUDGEMENT_PERFECT                    );
                IngameView           .JudgementLifeSuperPerfect = ConfigControl.GetSafe(IngameView       .JudgementLifeSuperPerfect, GameConfig.LIFE_JUDGEMENT_SPERFECT                 );

                // Rhythm point bonus values for the game control, one general value, a revision
                // and one per difficulty.
                GameControl          .RPBonus               = ConfigControl.GetSafe(GameControl          .RPBonus                , GameConfig.RP_BONUS                                  );
                GameControl          .RPBonusRevision       = ConfigControl.GetSafe(GameControl          .RPBonusRevision        , GameConfig.RP_BONUS_REVISION                         );
                GameControl          .RPBonusEasy           = ConfigControl.GetSafe(GameControl          .RPBonusEasy            , GameConfig.RP_BONUS_EASY                             );
                GameControl          .RPBonusNormal         = ConfigControl.GetSafe(GameControl          .RPBonusNormal          , GameConfig.RP_BONUS_NORMAL                           );
                GameControl          .RPBonusHard           = ConfigControl.GetSafe(GameControl          .RPBonusHard            , GameConfig.RP_BONUS_HARD                             );

                // IsExistCard is reset to false here rather than read from config.
                try { GroupControl   .IsExistCard           = false;                                                                                                                       }
                catch (Exception e) { UnityEngine.Debug.LogWarning(e); }
                InventoryControl     .MaxCardLevel          = ConfigControl.GetSafe(InventoryControl     .MaxCardLevel           , GameConfig.MAX_CARD_LEVEL                            );
                InventoryControl     .MaxRCardLevel         = ConfigControl.GetSafe(InventoryControl     .MaxRCardLevel          , GameConfig.MAX_R_CARD_LEVEL                          );
                InventoryControl     .MaxThemeLevel         = ConfigControl.GetSafe(InventoryControl     .MaxThemeLevel          , GameConfig.MAX_THEME_LEVEL                           );

                // The list is created only if it is missing. The three theme ability values are
                // then appended in order (first, second, third), each with 0 passed to GetSafe and
                // each in its own try, so one failure does not stop the others.
                if (InventoryControl .ThemeAbilityValues    == null) { InventoryControl.ThemeAbilityValues = new List<int>(); }

                try { InventoryControl.ThemeAbilityValues.Add(ConfigControl.GetSafe(0                        , GameConfig.THEME_ABILITY_VALUE_FIRST                                 )); }
                catch (Exception e) { UnityEngine.Debug.LogWarning(e); }

                try { InventoryControl.ThemeAbilityValues.Add(ConfigControl.GetSafe(0                        , GameConfig.THEME_ABILITY_VALUE_SECOND                                )); }
                catch (Exception e) { UnityEngine.Debug.LogWarning(e); }

                try { InventoryControl.ThemeAbilityValues.Add(ConfigControl.GetSafe(0                        , GameConfig.THEME_ABILITY_VALUE_THIRD                                 )); }
                catch (Exception e) { UnityEngine.Debug.LogWarning(e); }

                InventoryControl     .MaxCardScore          = ConfigControl.GetSafe(InventoryControl     .MaxCardScore           , GameConfig.MAX_CARD_SCORE_VALUE                      );
                InventoryControl     .MaxCardEnergy         = ConfigControl.GetSafe(InventoryControl     .MaxCardEnergy          , GameConfig.MAX_CARD_ENERGY_VALUE                     );
                InventoryControl     .MinRCardScore         = ConfigControl.GetSafe(InventoryControl     .MinRCardScore          , GameConfig.MIN_R_CARD_SCORE_VALUE                    );
                InventoryControl     .MaxRCardScore         = ConfigControl.GetSafe(InventoryControl     .MaxRCardScore          , GameConfig.MAX_R_CARD_SCORE_VALUE                    );
                InventoryControl     .MaxRCardTierRange     = ConfigControl.GetSafe(InventoryControl     .MaxRCardTierRange      , GameConfig.MAX_R_CARD_TIER_RANGE                     );
                InventoryControl     .MaxMaterial           = ConfigControl.GetSafe(InventoryControl     .MaxMaterial            , GameConfig.MAX_MATERIAL_CARD                         );
                InventoryControl     .Intensify_Percent_1   = ConfigControl.GetSafe(InventoryControl     .Intensify_Percent_1    , GameConfig.INTENSIFY_PERCENT_1                       );
                InventoryControl     .Intensify_Percent_2   = ConfigControl.GetSafe(InventoryControl     .Intensify_Percent_2    , GameConfig.INTENSIFY_PERCENT_2                       );
                InventoryControl     .Intensify_Percent_3   = ConfigControl.GetSafe(InventoryControl     .Intensify_Percent_3    , GameConfig.INTENSIFY_PERCENT_3                       );
                InventoryControl     .Intensify_Percent_4   = ConfigControl.GetSafe(InventoryControl     .Intensify_Percent_4    , GameConfig.INTENSIFY_PERCENT_4                       );

                LeagueWeeklyControl  .MaxCount              = ConfigControl.GetSafe(LeagueWeeklyControl  .MaxCount               , GameConfig.LEAGUE_WEEKLY_MAX_MEMBER_COUNT            );
                LeagueDailyControl   .MaxCount              = ConfigControl.GetSafe(LeagueDailyControl   .MaxCount               , GameConfig.LEAGUE_DAILY_MAX_MEMBER_COUNT             );
                TutorialControl      .TutorialMusicCode     = ConfigControl.GetSafe(TutorialControl      .TutorialMusicCode      , GameConfig.TUTORIAL_MUSIC_ID                         );

                MessageControl       .RefreshInterval       = ConfigControl.GetSafe(MessageControl       .RefreshInterval        , GameConfig.MESSAGE_REFRESH_INTERVAL                  );

                // Event step and attendance read the same GameConfig key for their gift box code.
                EventStepControl     .GiftBoxCode           = ConfigControl.GetSafe(EventStepControl     .GiftBoxCode            , GameConfig.ICON_GIFT_BOX_CODE                        );
                
                AttendanceControl    .GiftBoxCode           = ConfigControl.GetSafe(AttendanceControl    .GiftBoxCode            , GameConfig.ICON_GIFT_BOX_CODE                        );

                PromotionControl     .CharLength            = ConfigControl.GetSafe(PromotionControl     .CharLength             , GameConfig.COUPON_CHAR_LENGTH                        );

                // Fandom name and message limits, cost, staff and level caps, join limits and
                // cheer counts, each from its own key.
                FandomControl.MinFandomName      = ConfigControl.GetSafe(FandomControl.MinFandomName     , GameConfig.FANDOM_NAME_MINIMUM_LENGTH                                         );
                FandomControl.MaxFandomName      = ConfigControl.GetSafe(FandomControl.MaxFandomName     , GameConfig.FANDOM_NAME_MAXIMUM_LENGTH                                         );
                FandomControl.CreatePrice        = ConfigControl.GetSafe(FandomControl.CreatePrice       , GameConfig.FANDOM_CREATE_COST                                                 );
                FandomControl.MaxFandomMessage   = ConfigControl.GetSafe(FandomControl.MaxFandomMessage  , GameConfig.FANDOM_MESSAGE_MAXIMUM_LENGTH                                        );
                FandomControl.MaxFandomStaff     = ConfigControl.GetSafe(FandomControl.MaxFandomStaff    , GameConfig.MAX_FANDOM_STAFF                                                   );
                FandomControl.MaxFandomLevel     = ConfigControl.GetSafe(FandomControl.MaxFandomLevel    , GameConfig.FANDOM_MAX_LEVEL                                                   );
                FandomControl.MaxFandomJoin      = ConfigControl.GetSafe(FandomControl.MaxFandomJoin     , GameConfig.FANDOM_MAX_JOIN                                                    );
                FandomControl.DefaultCheerCount  = ConfigControl.GetSafe(FandomControl.DefaultCheerCount , GameConfig.DEFAULT_CHEER_COUNT                                                 );
                FandomControl.ReJoinTerm         = ConfigControl.GetSafe(FandomControl.ReJoinTerm        , GameConfig.FANDOM_RE_JOIN_TERM                                                );
                FandomControl.CheerCountForSpecial=ConfigControl.GetSafe(FandomControl.CheerCountForSpecial,GameConfig.FANDOM_SPECIAL_CHEER_COUNT                                              );
                FandomControl.CheerCountForSuper  =ConfigControl.GetSafe(FandomControl.CheerCountForSuper  ,GameConfig.FANDOM_SUPER_CHEER_COUNT                                                );

                MusicControl         .LockTerm              = ConfigControl.GetSafe(MusicControl         .LockTerm               , GameConfig.MUSIC_LOCK_TERM                           );

                ViewControl          .LoadingTipCount       = ConfigControl.GetSafe(ViewControl          .LoadingTipCount        , GameConfig.LOADING_TIP_COUNT                         );
                ViewControl          .LoadingTipTerm        = ConfigControl.GetSafe(ViewControl          .LoadingTipTerm         , GameConfig.LOADING_TIP_TERM                          );

                // The loading tip term is also written to PlayerPrefs under tip_Term and saved
                // immediately.
                PlayerPrefs.SetFloat("tip_Term"              ,(ViewControl.LoadingTipTerm));
                PlayerPrefs.Save();
                
                NewsControl          .CheckDelaySec          = ConfigControl.GetSafe(NewsControl.CheckDelaySec         , GameConfig.NEWS_UPDATE_DELAY                         );

                // This work always returns true, so it runs exactly once.
                return true;
            });

            // Textures are loaded before any control below is opened.
            works.Add(() => { CardControl.LoadTextures(); GroupControl.LoadTextures(); InventoryControl.LoadTextures(); LeagueWeeklyControl.LoadTextures(); UserControl.LoadTextures(); return true; });
            // Each Open is wrapped, so a throwing control only logs a warning and the sequence
            // still moves on.
            works.Add(() => { try { ThemeControl                     .Open(); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } return true; });
            works.Add(() => { try { ArtistControl                    .Open(); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } return true; });
            // GroupControl is opened once; after that, this work returns GroupControl.IsDone each
            // frame, holding the sequence until the group control finishes.
            works.Add(() => { if (!GroupControl                     .IsOpened) { try { GroupControl.Open(); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } } return GroupControl.IsDone; });
            works.Add(() => { try { ChapterControl                   .Open(); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } return true; });
            works.Add(() => { try { MusicControl                     .Open(); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } return true; });
            works.Add(() => { try { CardIntensifyControl             .Open(); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } return true; });
            works.Add(() => { try { CardIntensifyFBControl           .Open(); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } return true; });
            works.Add(() => { try { CardControl                      .Open(); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } return true; });
            works.Add(() => { try { CardStoreControl                 .Open(); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } return true; });
            works.Add(() => { try { CardInvenExpandStoreControl      .Open(); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } return true; });
            works.Add(() => { try { DiamondStoreControl              .Open(); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } return true; });
            works.Add(() => { try { RhythmPointStoreControl          .Open(); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } return true; });
            works.Add(() => { try { HeadphoneStoreControl            .Open(); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } return true; });
            works.Add(() => { try { ExtraResourceControl             .Open(); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } return true; });
            works.Add(() => { try { LevelControl                     .Open(); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } return true; });
            works.Add(() => { try { InputControl                     .Open(); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } return true; });
            works.Add(() => { try { WordFilterControl                .Open(); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } return true; });
            works.Add(() => { try { ClientScriptControl              .Open(); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } return true; });
            works.Add(() => { try { ResultControl                    .Open(); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } return true; });
            works.Add(() => { try { HiddenGameControl                .Open(); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } return true; });
            // News is opened once and told to update from CdnAddress + "ch/v1/news/<channel>.json"
            // into the per-channel file, passing the current IsRequireTryDownload. While news
            // downloads, IsDownloading is raised here. If news still waits for a try after this
            // class has been released, TryDownload is forwarded to it. The sequence holds until
            // NewsControl.IsLoaded.
            works.Add(() => { if (!NewsControl                     .IsOpened) { try { NewsControl.Open(); string news_url = string.Format(PATH_URL_ASSET_NEWS, CdnAddress, LoginControl.ChannelIdNumber); string news_path = string.Format(PATH_FILE_ASSET_NEWS, LoginControl.ChannelIdNumber); NewsControl.Update(news_url, news_path, true, IsRequireTryDownload); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } }  if (NewsControl.IsDownloading) { if (!IsDownloading) { IsDownloading = true; } if (NewsControl.IsRequireTryDownload && !IsRequireTryDownload) { NewsControl.TryDownload(); } } return NewsControl.IsLoaded; });
            works.Add(() => { try { LeagueNpcControl                 .Open(); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } return true; });
            works.Add(() => { try { LeagueWeeklyRewardControl        .Open(); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } return true; });
            works.Add(() => { try { LeagueDailyRewardControl         .Open(); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } return true; });
            works.Add(() => { try { MonthlyFeeStoreControl           .Open(); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } return true; });
            works.Add(() => { try { PackageStoreControl              .Open(); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } return true; });
            works.Add(() => { try { GameControl                      .Open(); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } return true; });
            works.Add(() => { try { AttendanceControl                .Open(); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } return true; });
            works.Add(() => { try { AttendanceConsecutiveControl     .Open(); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } return true; });
            works.Add(() => { try { MissionDailyControl              .Open(); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } return true; });
            works.Add(() => { try { EventControl                     .Open(); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } return true; });
            works.Add(() => { try { EventStepControl                 .Open(); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } return true; });
            works.Add(() => { try { FandomCheerControl               .Open(); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } return true; });
            works.Add(() => { try { FandomDonateControl              .Open(); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } return true; });
            works.Add(() => { try { FandomStoreControl               .Open(); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } return true; });
            works.Add(() => { try { FandomLevelControl               .Open(); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } return true; });
            works.Add(() => { try { ForceClearControl                .Open(); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } return true; });
            works.Add(() => { try { PurchasePopupControl             .Open(); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } return true; });

            return works;
        }

        /// <summary>
        /// 각 BundleData를 사용하는 컨트롤을 종료시킨다.
        /// </summary>
        private static void CloseAssetContents()
        {
            // Mirrors OpenAssetContents: textures are unloaded first, then each control is closed
            // in the order it was opened.
            CardControl.UnloadTextures(); GroupControl.UnloadTextures(); InventoryControl.UnloadTextures(); LeagueWeeklyControl.UnloadTextures(); UserControl.UnloadTextures();
            // A Close that throws here is not caught and would stop the remaining closes, unlike
            // the wrapped Open calls.
            ThemeControl                .Close();
            ArtistControl               .Close();
            GroupControl                .Close();
            ChapterControl              .Close();
            MusicControl                .Close();
            CardIntensifyControl        .Close();
            CardIntensifyFBControl      .Close();
            CardControl                 .Close();
            CardStoreControl            .Close();
            CardInvenExpandStoreControl .Close();
            DiamondStoreControl         .Close();
            RhythmPointStoreControl     .Close();
            HeadphoneStoreControl       .Close();
            ExtraResourceControl        .Close();
            LevelControl                .Close();
            InputControl                .Close();
            WordFilterControl           .Close();
            ClientScriptControl         .Close();
            ResultControl               .Close();
            HiddenGameControl           .Close();
            NewsControl                 .Close();
            LeagueNpcControl            .Close();
            LeagueWeeklyRewardControl   .Close();
            LeagueDailyRewardControl    .Close();
            MonthlyFeeStoreControl      .Close();
            PackageStoreControl         .Close();
            
            GameControl                 .Close();
            AttendanceControl           .Close();
            AttendanceConsecutiveControl.Close();
            MissionDailyControl         .Close();
            EventControl                .Close();
            EventStepControl            .Close();
            FandomCheerControl          .Close();
            FandomDonateControl         .Close();
            FandomStoreControl          .Close();
            FandomLevelControl          .Close();
            ForceClearControl           .Close();
            PurchasePopupControl        .Close();
        }


       
        // DOWNLOAD ====================

        private static IEnumerator OnOpenContents(CancellableSignal signal)
        {
            // The work list is rebuilt on every run, so nothing carries over from a previous Open.
            List<OnOpenContentsCallback> works = OpenAssetContents(signal);

            // 단순, N분이 하나로 끝난다
            int   n     = 0;
            // Progress is n/count of the phase: with the 40 works listed, each finished work adds
            // 0.025. A work that returns false leaves n and the bar unchanged while it is retried.
            int   count = works.Count;
            while (n < count)
            {
                // A work is never called again after it returns true.
                if (works[n].Invoke()) { ++n; }

                SetSubProgress((float)n / (float)count);
                yield return 0; if (CancellableSignal.IsCanceled(signal)) { yield break; }
            }
        }

        /// <summary>
        /// DownloadPathList에 등록된 경로들을 다운로드한다.
        /// </summary>
        /// <param name="count">최대 다운로드수</param>
        private static IEnumerator OnDownload(CancellableSignal signal, int count)
        {
            // Set by the result callback of any load and checked each frame while waiting.
            bool isFailed = false;

            // 대기용
            WWWFileWaiting waiter = new WWWFileWaiting();

            // 다운로드 오류검사
            WWWFile.OnResultCallback errCheckerCallback = (WWWFile.Result ret) =>
            {
                // Runs for each finished load. Any unsuccessful result is logged with its url and
                // file and flags the batch.
                if (!ret.Value.IsSucceed)
                {
                    UnityEngine.Debug.LogWarning("DOWNLOAD_FAILED:" + ret.Value.Except + ", ERR:" + ret.Value.Error + ", URL:" + ret.Value.Url + ", FILE:" + ret.Value.FilePath);
                    isFailed = true;
                }
            };

            // 중복
            HashSet<string> duplicationChecker = new HashSet<string>();
            // Each of the count slots is worth 1/count of the batch. With count 100 that is 0.01,
            // and a network load adds a tenth of that, 0.001, right away.
            float progressMomentumRate = 1f / count;
            // A network load adds only this tenth now; the rest of the batch is filled from
            // waiter.Progress after the loop.
            float progressMomentumRate_01 = progressMomentumRate * 0.1f;

            // 수동으로 빼내어 작업진행량을 모니터링한다.
            float                        progress = 0;
            // cnt counts non-null entries since the last published step.
            int                          cnt      = 0;
            // Nodes are read from the head and removed as they are handled, so the next call
            // continues where this one stopped.
            LinkedListNode<WWWFile.DownloadPath> node     = DownloadPathList.First;
            // At most count nodes are taken, or fewer if the list runs out. With 50 nodes left,
            // only 50 slots are counted here and the rest of the batch comes from the waiter step.
            for (int n = 0 ; (n < count) && (node != null); ++n)
            {
                WWWFile.DownloadPath path = node.Value;

                if (path != null)
                {
                    string url        = path._UnsafeAccess_Url();
                    string filePath   = path._UnsafeAccess_FilePath();
                    string version    = path._UnsafeAccess_Version();
                    bool   isIgnoreShared  = path._UnsafeAccess_IgnoreShared();
                    // CheckStatus receives the url check and a set shared across this batch. Only
                    // the Download status leads to any work; any other status is passed over
                    // without adding progress.
                    WWWFile.DownloadPath.STATUS state = path.CheckStatus(DownloadUrlChecker, duplicationChecker);
                    switch (state)
                    {
                    case WWWFile.DownloadPath.STATUS.Download :
                        // A built-in path counts its full slot and starts no load.
                        if (path._UnsafeAccess_IsBuiltIn())
                        {
                            progress += progressMomentumRate;
                        }
                        else
                        {
                            // IsDownloading is raised before the wait, so the waiting state is
                            // visible to pollers while the run waits for TryDownload.
                            IsDownloading = true;
                            while (IsRequireTryDownload)
                            {
                                yield return 0; if (CancellableSignal.IsCanceled(signal)) { yield break; }
                            }

                            progress += progressMomentumRate_01;
                            // Loads are collected on the waiter, and waiter.Start is called only
                            // after the loop; any failures reach errCheckerCallback.
                            waiter.Add(WWWFile.LoadFrom_File_or_Location(WWWFile.TYPE.Text, filePath, version, WWWFile.Location.CreateNet(url), 50u, WWWFile.ORDER.Async, errCheckerCallback));
                        }
                        break;
                    }

                    // Every 20 non-null entries, the progress so far is published and a frame
                    // passes. A cancel at that point also cancels the queued loads.
                    if (++cnt == 20)
                    {
                        cnt = 0;

                        SetSubProgress(progress);
                        yield return 0; if (CancellableSignal.IsCanceled(signal)) { waiter.Cancel(); yield break; }
                    }
                }
                else
                {
                    // A null entry counts its whole slot as done.
                    progress += progressMomentumRate;
                }

                // The next node is taken before the current one is removed, because a removed node
                // no longer links to the list.
                LinkedListNode<WWWFile.DownloadPath> nodeTemp = node;
                node = node.Next;
                DownloadPathList.Remove(nodeTemp);
            }

            // 서브 다운로드 대기
            SetSubProgress(progress);
            // The uncounted part of the batch is filled in proportion to the waiter. With 0.37
            // counted and the waiter half done, progress is 0.37 + 0.5 * 0.63 = 0.685.
            float progressRemain = 1f - progress;
            float progressRemainStart = progress;

            waiter.Start();
            while (!waiter.IsDone)
            {
                progress = progressRemainStart + waiter.Progress * progressRemain;
                SetSubProgress(progress);

                yield return 0; if (CancellableSignal.IsCanceled(signal)) { waiter.Cancel(); yield break; }
                // The first failed load stops the wait and cancels the remaining loads.
                if (isFailed) { waiter.Cancel(); break; }
            }

            if (isFailed)
            {
                // A failed batch cancels the whole run, so OnOpen stops before any further batch.
                CancellableSignal.Cancel(signal);
                State = STATE.Except;
            }
        }

        /// <summary>
        /// Values OnOpen moves through, in order from Network to Done. Except is set by any step
        /// that cancels the run.
        /// </summary>
        public enum STATE
        {
            None, Network, OpenStorage, OpenContents, Download, Done, Except, UpdatedClientVersion
        };

        /// <summary>
        /// Releases every wait on IsRequireTryDownload in this class. Once false, it stays false
        /// until the next Open sets it.
        /// </summary>
        public static void TryDownload()
        {
            IsRequireTryDownload = false;
        }

        /// <summary>
        /// 곡을 다운로드 한다 - 패치 5.3 이후 
        /// </summary>
        /// <param name="data"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public static CancellableSignal DownloadMusic(MusicControl.Data data, Action<float, bool, bool> callback)
        {
            // The signal is built with a check that returns true once this class is no longer
            // open, and it is returned so the caller can hold it.
            CancellableSignal signal = new CancellableSignal(() => { return !IsOpened; });
            CoroutineTaskManager.AddTask(OnDownloadMusic(signal, data, callback));
            return signal;
        }
        /// <summary>
        /// Loads the music's image, sound and three sequence files in parallel through their own
        /// locations, without waiting for TryDownload. The callback gets (progress, false, false)
        /// each frame while loading and (progress, true, failed) once at the end. A cancel ends the
        /// task with no final callback.
        /// </summary>
        private static IEnumerator OnDownloadMusic(CancellableSignal signal, MusicControl.Data data, Action<float, bool, bool> callback)
        {
            bool isFailed = false;

            // 대기용
            WWWFileWaiting waiter = new WWWFileWaiting();

            // 다운로드 오류검사
            WWWFile.OnResultCallback errCheckerCallback = (WWWFile.Result ret) =>
            {
                if (!ret.Value.IsSucceed)
                {
                    UnityEngine.Debug.LogWarning("DOWNLOAD_FAILED:" + ret.Value.Except + ", ERR:" + ret.Value.Error + ", URL:" + ret.Value.Url + ", FILE:" + ret.Value.FilePath);
                    isFailed = true;
                }
            };
            // Null paths in this array are skipped, so a music entry with fewer files only waits
            // for the ones it has.
            WWWFile.DownloadPath[] paths = new[] { data.ImageDownloadPath, data.SoundDownloadPath, data.SeqDownloadPathEasy, data.SeqDownloadPathNormal, data.SeqDownloadPathHard };

            for (int n = 0, count = paths.Length; n < count; ++n)
            {
                WWWFile.DownloadPath path = paths[n];
                if (path != null)
                {
                    // Each path supplies its own location list rather than a single net url.
                    waiter.Add(WWWFile.LoadFrom_File_or_Location(WWWFile.TYPE.Text, path._UnsafeAccess_FilePath(), path._UnsafeAccess_Version(), path._UnsafeAccess_Locations(), 50u, WWWFile.ORDER.Async, errCheckerCallback));
                }
            }

            // 서브 다운로드 대기
            waiter.Start();
            while (!waiter.IsDone)
            {
                yield return 0; if (CancellableSignal.IsCanceled(signal)) { waiter.Cancel(); yield break; }
                // A failure breaks out before the per-frame callback, so the next call is the
                // final one with done and failed both set.
                if (isFailed) { waiter.Cancel(); break; }
                if (callback != null)
                {
                    callback(waiter.Progress, false, false);
                }
            }
            if (callback != null)
            {
                callback(waiter.Progress, true, isFailed);
            }
        }

        /// <summary>
        /// 지정된 텍스쳐들을 로드해둔다.
        /// </summary>
        /// <param name="enumerator">대상 목록</param>
        /// <param name="callback">완료시 작업</param>
        public static void PreloadTexture(IEnumerable<WWWFile.DownloadPath> enumerator, Action callback)
        {
            // Each non-null path is queued on one waiter as a Texture load. The caller's callback
            // fires through the waiter's callback once the waiter is started.
            WWWFileWaiting wait = new WWWFileWaiting();
            foreach (WWWFile.DownloadPath path in enumerator)
            {
                if (path != null)
                {
                    wait.Add(WWWFile.LoadFrom_Ram_or_File_or_Location(WWWFile.TYPE.Texture, path._UnsafeAccess_Url(), path._UnsafeAccess_FilePath(), path._UnsafeAccess_Version(), path._UnsafeAccess_Locations()));
                }
            }

            // The waiter's callback argument is discarded, and callback is called with no
            // arguments.
            wait.Callback = (p) => { callback(); };
            wait.Start();
        }

        /// <summary>
        /// 리스트에 Path를 추가한다.
        /// </summary>
        /// <param name="list"></param>
        /// <param name="path"></param>
        public static void AddPathSafe(List<WWWFile.DownloadPath> list, WWWFile.DownloadPath path)
        {
            // Adds only when both the list and the path are non-null; otherwise it does nothing.
            if ((list != null) && (path != null)) { list.Add(path); }
        }

        // OTHER ===============================================

        /// <summary>
        /// 서버에서 받은 에셋를 제거한다.
        /// </summary>
        public static void Uninstall()
        {
            // Deleting all PlayerPrefs also removes ver_asset_i and tip_Term, so
            // InstalledAssetVersion reads 0 afterwards.
            PlayerPrefs.DeleteAll();
            // Each root is deleted recursively. A deletion error is logged, and the other root is
            // still tried.
            if (Directory.Exists(AssetControl.PATH_FOLDER_TEMP)) { try { Directory.Delete(AssetControl.PATH_FOLDER_TEMP, true); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } }
            if (Directory.Exists(AssetControl.PATH_FOLDER_DOCUMENT)) { try { Directory.Delete(AssetControl.PATH_FOLDER_DOCUMENT, true); } catch (Exception e) { UnityEngine.Debug.LogWarning(e); } }
        }

        /// <summary>
        /// Localized result and intensify images append the language's value: a language value "en"
        /// gives intensify/succeed_en.i.bytes.
        /// </summary>
        public static string MakeIntensifySucceed(LanguageData language)   { return string.Format("{0}succeed_{1}.i.bytes", PATH_FOLDER_IMAGE_INTENSIFY, language.value); }
        public static string MakeIntensifySucceed_R(LanguageData language) { return string.Format("{0}succeed_r_{1}.i.bytes", PATH_FOLDER_IMAGE_INTENSIFY, language.value); }
        public static string MakeIntensifyFailed(LanguageData language)    { return string.Format("{0}failed_{1}.i.bytes", PATH_FOLDER_IMAGE_INTENSIFY, language.value); }
        public static string MakeResultNoteTitle(LanguageData language)    { return string.Format("{0}note_title_{1}.i.bytes", PATH_FOLDER_IMAGE_RESULT, language.value); }
        /// <summary>
        /// The note type number goes between the prefix and the language: type 2 with "en" gives
        /// result/note_2_en.i.bytes.
        /// </summary>
        public static string MakeResultNoteType(int type, LanguageData language) { return string.Format("{0}note_{1}_{2}.i.bytes", PATH_FOLDER_IMAGE_RESULT, type, language.value); }
        public static string MakeResultCleared(LanguageData language) { return string.Format("{0}cleared_{1}.i.bytes", PATH_FOLDER_IMAGE_RESULT, language.value); }
        public static string MakeResultFailed(LanguageData language) { return string.Format("{0}failed_{1}.i.bytes", PATH_FOLDER_IMAGE_RESULT, language.value); }
        public static string MakeTutorialFilePath(string id)               { return string.Format("{0}{1}.i.bytes", PATH_FOLDER_IMAGE_TUTORIAL, id); }
        /// <summary>
        /// Code-based image paths are the folder plus the code, with _s or _l added for small and
        /// large variants: card code 12 gives card/12_s.i.bytes and card/12_l.i.bytes.
        /// </summary>
        public static string MakeArtistNameImageFilePath(int code)         { return string.Format("{0}{1}.i.bytes", PATH_FOLDER_IMAGE_ARTIST_NAME, code); }
        public static string MakeArtistSmallEmptyFilePath(short code)      { return string.Format("{0}{1}_s.i.bytes", PATH_FOLDER_IMAGE_ARTIST_EMPTY, code); }
        public static string MakeArtistLargeEmptyFilePath(short code)      { return string.Format("{0}{1}_l.i.bytes", PATH_FOLDER_IMAGE_ARTIST_EMPTY, code); }
        public static string MakeProfileImageFilePath(short code)          { return string.Format("{0}{1}_p.i.bytes", PATH_FOLDER_IMAGE_ARTIST_PROFILE, code); }
        public static string MakeThemeSmallNameImageFilePath(short code)   { return string.Format("{0}{1}_s.i.bytes", PATH_FOLDER_IMAGE_THEME_NAME, code); }
        public static string MakeThemeLargeNameImageFilePath(short code)   { return string.Format("{0}{1}_l.i.bytes", PATH_FOLDER_IMAGE_THEME_NAME, code); }
        public static string MakeCardSmallImageFilePath(int code)          { return string.Format("{0}{1}_s.i.bytes", PATH_FOLDER_IMAGE_CARD, code); }
        public static string MakeCardLargeImageFilePath(int code)          { return string.Format("{0}{1}_l.i.bytes", PATH_FOLDER_IMAGE_CARD, code); }
        public static string MakeGroupNameImageFilePath(int code)          { return string.Format("{0}{1}.i.bytes", PATH_FOLDER_IMAGE_GROUP_NAME, code); }
        /// <summary>
        /// Emblem images use the emblem folder that is also handed to EmblemInfo during static
        /// initialization.
        /// </summary>
        public static string MakeEmblemImageFilePath(int code)             { return string.Format("{0}{1}.i.bytes", PATH_FOLDER_IMAGE_EMBLEM, code); }
        public static string MakeForceClearImageFilePath(short code)       { return string.Format("{0}{1}.i.bytes", PATH_FOLDER_IMAGE_FORCE_CLEAR, code); }
        public static string MakeAlbumImageFilePath(int code)              { return string.Format("{0}{1}.i.bytes", PATH_FOLDER_IMAGE_ALBUM, code); }
        public static string MakeMusicImageFilePath(int code)              { return string.Format("{0}{1}.i.bytes", PATH_FOLDER_IMAGE_MUSIC, code); }
        /// <summary>
        /// Sequence files differ only by a fixed suffix per difficulty: code 7 gives seq/7_4.seq,
        /// seq/7_7.seq and seq/7_13.seq.
        /// </summary>
        public static string MakeSeqEasyFilePath(int code)                 { return string.Format("{0}{1}_4.seq", PATH_FOLDER_SEQ, code); }
        public static string MakeSeqNormalFilePath(int code)               { return string.Format("{0}{1}_7.seq", PATH_FOLDER_SEQ, code); }
        public static string MakeSeqHardFilePath(int code)                 { return string.Format("{0}{1}_13.seq", PATH_FOLDER_SEQ, code); }
        /// <summary>
        /// Sound and preview files share the same file name and differ only by folder.
        /// </summary>
        public static string MakeSoundFilePath(int code)                   { return string.Format("{0}{1}.a.bytes", PATH_FOLDER_SOUND, code); }
        public static string MakeSoundPreviewFilePath(int code)            { return string.Format("{0}{1}.a.bytes", PATH_FOLDER_SOUND_PREVIEW, code); }
        /// <summary>
        /// Store images use a subfolder per store kind under image/store/: diamond code 3 gives
        /// store/diamond/3.i.bytes.
        /// </summary>
        public static string MakeDiamondStoreImageFilePath(short code)     { return string.Format("{0}diamond/{1}.i.bytes", PATH_FOLDER_IMAGE_STORE, code); }
        public static string MakeRhythmPointStoreImageFilePath(short code) { return string.Format("{0}rhythmPoint/{1}.i.bytes", PATH_FOLDER_IMAGE_STORE, code); }
        public static string MakeHeadphoneStoreImageFilePath(short code)   { return string.Format("{0}headphone/{1}.i.bytes", PATH_FOLDER_IMAGE_STORE, code); }
        public static string MakeCardStoreImageFilePath(short code)        { return string.Format("{0}card/{1}.i.bytes", PATH_FOLDER_IMAGE_STORE, code); }
        public static string MakeSubscribeStoreImageFilePath(short code)   { return string.Format("{0}subscribe/{1}.i.bytes", PATH_FOLDER_IMAGE_STORE, code); }
        /// <summary>
        /// The small store variants use their own subfolders, spelled exactly as written here.
        /// </summary>
        public static string MakeSubscribeStoreSmallImageFilePath(short code)   { return string.Format("{0}SubscribeSmall/{1}.i.bytes", PATH_FOLDER_IMAGE_STORE, code); }
        public static string MakeBeginnerStoreImageFilePath(short code) { return string.Format("{0}beginner/{1}.i.bytes", PATH_FOLDER_IMAGE_STORE, code); }
        public static string MakeBeginnerStoreSmallImageFilePath(short code) { return string.Format("{0}beginnerSmall/{1}.i.bytes", PATH_FOLDER_IMAGE_STORE, code); }
        public static string MakeCardInvenExpandStoreImageFilePath(short code)   { return string.Format("{0}cardInvenExpand/{1}.i.bytes", PATH_FOLDER_IMAGE_STORE, code); }
        public static string MakeCardInvenExpandStoreSmallImageFilePath(short code){ return string.Format("{0}cardInvenExpandSmall/{1}.i.bytes", PATH_FOLDER_IMAGE_STORE, code); }
        public static string MakeLeagueTipImageFilePath(int code)          { return string.Format("{0}{1}.i.bytes", PATH_FOLDER_IMAGE_LEAGUE_TIP, code); }
        public static string MakeIconImageFilePath(short code)             { return string.Format("{0}{1}.i.bytes", PATH_FOLDER_IMAGE_ICON, code); }
        public static string MakeFandomStoreImageFilePath(short code)      { return string.Format("{0}{1}.i.bytes", PATH_FOLDER_IMAGE_FANDOM_STORE, code); }
        public static string MakeNewsImageFilePath(short code)             { return string.Format("{0}{1}.i.bytes", PATH_FOLDER_IMAGE_NEWS, code); }

        /// <summary>
        /// 조합할 튜토리얼 파일명 
        /// </summary>
        /// <param name="localeId">현재 지역ID</param>
        /// <param name="language">현재 언어이름</param>
        /// <returns></returns>
        public static string MakeCustomTutorialFilePath(string localeId, string language)
        {
            // The locale id is lowercased and the language kept as given: ("KR", "ko") gives
            // tutorial/kr.ko.i.bytes.
            return string.Format("{0}{1}.{2}.i.bytes", PATH_FOLDER_IMAGE_TUTORIAL, localeId.ToLower(), language);
        }

        public static string MakeLocaleImageFilePath(string localeId, string language)
        {
            // Here the language names the folder and the lowercased locale names the file: ("KR",
            // "ko") gives locale/ko/kr.i.bytes.
            return string.Format("{0}{1}/{2}.i.bytes", PATH_FOLDER_IMAGE_LOCALE, language, localeId.ToLower());
        }

        public static string MakeMessageImageFilePath(long objectId)
        {
            // Message images are keyed by the message's object id: id 42 gives
            // message/msg_42.i.bytes.
            return string.Format("{0}msg_{1}.i.bytes", PATH_FOLDER_IMAGE_MESSAGE, objectId);
        }

        public static string MakeRankingProfileImageFilePath(long index)
        {
            // Ranking profile images sit beside the artist profile images and are keyed by ranking
            // index.
            return string.Format("{0}ranking_{1}.i.bytes", PATH_FOLDER_IMAGE_ARTIST_PROFILE, index);
        }

        public static string MakeHiddenLoadingImageFilePath(short code)
        {
            return string.Format("{0}{1}.i.bytes", PATH_FOLDER_IMAGE_HIDDEN, code);
        }

        public static string MakePurchasePopupImageFilePath(short code)
        {
            return string.Format("{0}{1}.i.bytes", PATH_FOLDER_IMAGE_PURCHASE_POPUP, code);
        }

        /// <summary>
        /// Progress record for one parse task. OnOpenStorage reads Progress to place the bar, and
        /// each task moves Progress forward and calls Complete when it ends.
        /// </summary>
        public sealed class OnOpenStorageSubTaskHandle
        {
            public bool  IsDone   { get; private set; }
            public float Progress { get; private set; }

            public OnOpenStorageSubTaskHandle() { Clear(); }

            public void Clear()
            {
                IsDone   = false;
                Progress = 0f;
            }

            /// <summary>
            /// Marks the task done at full progress; calling it again changes nothing.
            /// </summary>
            public void Complete()
            {
                IsDone   = true;
                Progress = 1f;
            }

            /// <summary>
            /// Progress only rises here, so reporting 0.3 after 0.7 keeps 0.7. Only Clear lowers
            /// it.
            /// </summary>
            public void SetProgress(float p) { if (Progress < p) { Progress = p; } }
        }

        /// <summary>
        /// Row filter used by the cached store tables; returning false drops the row before the
        /// storage opens.
        /// </summary>
        private delegate bool IsValidDataFunc<V>(V data) where V : class;

        /// <summary>
        /// Typed holder that lets the non-generic param object carry getKey. The default task casts
        /// paramEx back to this type.
        /// </summary>
        private sealed class OnOpenStorageDefaultTaskParam<K,V> where V : class
        {
            public Storage<K, V>.GetKeyCallback getKey;
            public OnOpenStorageDefaultTaskParam(Storage<K, V>.GetKeyCallback getKey) { this.getKey = getKey; }
        }

        /// <summary>
        /// Holder for the cached task, carrying both getKey and the row filter.
        /// </summary>
        private sealed class OnOpenStorageFromCacheTaskParam<K,V> where V : class
        {
            public Storage<K, V>.GetKeyCallback getKey;
            public IsValidDataFunc<V> validChecker;
            public OnOpenStorageFromCacheTaskParam(Storage<K, V>.GetKeyCallback getKey, IsValidDataFunc<V> validChecker) { this.getKey = getKey; this.validChecker = validChecker; }
        }


        /// <summary>
        /// Reuses sbGem: cutting its Length back to the gem folder's length removes the previous
        /// call's file name. Type 0 gives gem/nsi1.i.bytes.
        /// </summary>
        public static string MakeGemIconPath(int type)
        {
            sbGem.Length = PATH_FOLDER_GEM.Length;
            return sbGem.Append("nsi").Append(type + 1).Append(".i.bytes").ToString();
        }

        /// <summary>
        /// Type and index are each shifted by one and joined with no separator: type 1, index 2
        /// gives gem/ns23.i.bytes.
        /// </summary>
        public static string MakeGemNotePath(int type, int index)
        {
            sbGem.Length = PATH_FOLDER_GEM.Length;
            return sbGem.Append("ns").Append(type + 1).Append(index + 1).Append(".i.bytes").ToString();
        }

        /// <summary>
        /// Shared builder seeded with PATH_FOLDER_GEM, so it depends on that field being
        /// initialized earlier in textual order. ToString returns a new string on each call, so
        /// reusing the builder does not change paths already returned.
        /// </summary>
        private static StringBuilder sbGem = new System.Text.StringBuilder(PATH_FOLDER_GEM, 1024);

        /// <summary>
        /// A second reusable builder, seeded with the temporary data folder.
        /// </summary>
        private static StringBuilder sbMusicRank = new System.Text.StringBuilder(PATH_FOLDER_TEMP_DATA, 1024);

    }
}
