/*
 * Decides whether a hidden song is offered after a play. Each row from the HiddenGameData storage
 * becomes a Data whose condition script is parsed into Condition objects, and GetHiddenGame tests
 * those rows against the current results. Open builds Map and queues each row's loading image with
 * AssetControl, plus the image, sound and sequence files of each music code once. A static keyword
 * table maps each script keyword to a factory that builds the matching Condition subclass from its
 * text value. Conditions read the selected music and the play results from GameControl when
 * tested, so GetHiddenGame only searches while the scene is Result and IsEnabled is true.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace com.quaretra.superstar.app.control.contents
{
    using Difficult = com.quaretra.superstar.client.model.type.Difficult;

    // 隠し曲コントロール
    public static class HiddenGameControl
    {
        private const string CLASSNAME = "HiddenGameControl";

        /// <summary>
        /// Keyword-to-factory table filled by the static constructor. Data looks up each parsed
        /// script keyword here, and a keyword with no entry means that condition is not added.
        /// </summary>
        private static Dictionary<string, ConditionMaker> ConditionFactory;

        public static bool IsEnabled = true;

        public enum CONDITION_TYPE
        {
            ComposerContains,
            ComposerEqual,
            CardGradeMinMax,
            JudgementMissMinMax,
            JudgementGoodMinMax,
            JudgementPerfectMinMax,
            JudgementSPerfectMinMax,
            ScoreMinMax,
            MaxComboMinMax,
            GemNormalMinMax,
            GemSpecialMinMax,
            GemEvent1MinMax,
            GemEvent2MinMax,
        }

        /// <summary>
        /// Builds one Condition from the text value that follows its keyword in the condition
        /// script.
        /// </summary>
        private delegate Condition ConditionMaker(string value);

        /// <summary>
        /// Runs once before the class is first used, so the factory table is ready before Open
        /// builds any Data.
        /// </summary>
        static HiddenGameControl()
        {
            var conditions = new Dictionary<string, ConditionMaker>();
            conditions.Add("ComposerContains",          value => new Condition_ComposerContains(value));
            conditions.Add("ComposerEqual",             value => new Condition_ComposerEqual(value));
            conditions.Add("CardGradeMinMax",           value => new Condition_CardGradeMinMax(value));
            conditions.Add("JudgementMissMinMax",       value => new Condition_JudgementMissMinMax(value));
            conditions.Add("JudgementGoodMinMax",       value => new Condition_JudgementGoodMinMax(value));
            conditions.Add("JudgementPerfectMinMax",    value => new Condition_JudgementPerfectMinMax(value));
            conditions.Add("JudgementSPerfectMinMax",   value => new Condition_JudgementSPerfectMinMax(value));
            conditions.Add("ScoreMinMax",               value => new Condition_ScoreMinMax(value));
            conditions.Add("MaxComboMinMax",            value => new Condition_MaxComboMinMax(value));
            conditions.Add("Groups",                    value => new Condition_Groups(value));
            conditions.Add("Musics",                    value => new Condition_Musics(value));
            ConditionFactory = conditions;
        }

        public static bool IsOpened { get; private set; }

        public static void Open()
        {
            // Close runs first so reopening rebuilds Map from scratch instead of failing on
            // duplicate keys.
            Close();
            IsOpened = true;

            var count = com.quaretra.superstar.client.storage.Storage<short, com.quaretra.superstar.client.model.asset.HiddenGameData>.Count;
            Map = new Dictionary<short, Data>(count);
            // Only the first row seen for each music code queues that music's files. Later rows
            // with the same music go to the next row once their own loading image is queued, so
            // the first row's ForceDifficult decides which sequence files are queued.
            var musicCheckList = new HashSet<short>(); // 何回も処理しないように音楽のコードをキャッシュです
            foreach (var kvPair in com.quaretra.superstar.client.storage.Storage<short, com.quaretra.superstar.client.model.asset.HiddenGameData>.KeyValues)
            {
                var control = new Data(kvPair.Value);
                Map.Add(kvPair.Key, control);

                AssetControl.AddDownloadPath(control.LoadingImageDownloadPath);
                
                if (musicCheckList.Contains(control.MusicCode)) continue;

                musicCheckList.Add(control.MusicCode);

                var gcontrol = MusicControl.GetData(control.MusicCode);
                if (gcontrol != null)
                {
                    AssetControl.AddDownloadPath(gcontrol.ImageDownloadPath);
                    AssetControl.AddDownloadPath(gcontrol.SoundDownloadPath);
                    // With no forced difficulty, all three sequence files are queued. Otherwise
                    // only the forced one is queued, and a difficulty outside the three cases
                    // queues none.
                    if (control.ForceDifficult == null)
                    {
                        AssetControl.AddDownloadPath(gcontrol.SeqDownloadPathEasy);
                        AssetControl.AddDownloadPath(gcontrol.SeqDownloadPathNormal);
                        AssetControl.AddDownloadPath(gcontrol.SeqDownloadPathHard);
                    }
                    else
                    {
                        switch ((Difficult)control.ForceDifficult)
                        {
                            case Difficult.EASY: AssetControl.AddDownloadPath(gcontrol.SeqDownloadPathEasy); break;
                            case Difficult.NORMAL: AssetControl.AddDownloadPath(gcontrol.SeqDownloadPathNormal); break;
                            case Difficult.HARD: AssetControl.AddDownloadPath(gcontrol.SeqDownloadPathHard); break;
                        }
                    }
                }
            }
        }

        public static void Close()
        {
            // Repeated Close calls do nothing. Afterwards Map is null until the next Open.
            if (IsOpened == true)
            {
                IsOpened = false;
                Map = null;
            }
        }

        // - Map[key]
        public static Dictionary<short, Data> Map { get; private set; }
        // - Map[key]
        public static Data GetData(short code)
        {
            Data result;
            // Map is null before Open and after Close, so this lookup needs the table open. An
            // unknown code returns null.
            if (Map.TryGetValue(code, out result))
            {
                return result;
            }
            return null;
        }

        /// <summary>
        /// Returns the first row, in Map enumeration order, that passes every check, or null if
        /// none does. Each row draws its own random number, so an early row that fails its roll
        /// still lets later rows try.
        /// </summary>
        public static Data GetHiddenGame()
        {
            if (IsEnabled == true && SceneControl.SceneId == SceneControl.SCENE_TYPE.Result)
            {
                foreach (var cur_hd in Map.Values)
                {
                    var iscondition_true = true;
                    // The row that GameControl already holds as the selected hidden game is
                    // skipped.
                    if (GameControl.SelectedHiddenGame == cur_hd) continue;

                    MusicControl.Data music = MusicControl.GetData(cur_hd.MusicCode);
                    if (null == music) continue;

                    // Rate acts as a probability. A rate of 0 is skipped outright, which also
                    // covers a roll of exactly 0. Otherwise the row passes when the roll is at
                    // most the rate: rate 0.25 passes for rolls from 0 to 0.25, about a quarter of
                    // the time.
                    var rate = cur_hd.Rate;
                    if (rate == 0f) continue;

                    var rand_rate = UnityEngine.Random.value; // 0 ~ 1
                    if (rate < rand_rate) continue;

                    var validDate = cur_hd.ValidDate;
                    var RealTime = TimeControl.RealTime;

                    // Rows outside their valid term at the current real time are skipped.
                    if ( validDate.Contains(RealTime) == false ) continue;

                    var conditions = cur_hd.Conditions;
                    // All conditions must pass, and the loop stops at the first failure. A row
                    // whose script produced no conditions passes this step.
                    for (int index = 0; index < conditions.Count; ++index)
                    {
                        if (conditions[index].Test(cur_hd) == false)
                        {
                            iscondition_true = false;
                            break;
                        }
                    }

                    if (!iscondition_true) continue;
                    
                    return cur_hd;
                }
            }
            return null;
        }

        // - 説明: ステート情報管理クラス
        public class Data
        {
            private com.quaretra.superstar.client.model.asset.HiddenGameData Asset { get; set; }

            private string LoadingImageVer_ = null;
            private string LoadingImageFile_ = null;
            private WWWFile.DownloadPath LoadingImageDownloadPath_ = null;

            public Data(com.quaretra.superstar.client.model.asset.HiddenGameData asset)
            {
                Asset = asset;
                // The script is split into keyword and value pairs, and each pair becomes a
                // Condition through ConditionFactory.
                var conditions = SimpleScriptParser.Parse(Asset.conditionScript);
                Conditions = new FastArray<Condition>(conditions.Count);
                for (int index = 0; index < conditions.Count; ++index)
                {
                    var condition = conditions[index];
                    // Any exception for one pair is caught here, whether from an unknown keyword
                    // or a value that fails to parse. That condition is left out and the remaining
                    // pairs are still built.
                    try
                    {
                        ConditionMaker maker;
                        if (ConditionFactory.TryGetValue(condition.keyword, out maker))
                        {
                            string value = condition.value;
                            Condition con = maker(value);
                            Conditions.Add(con);
                        }
                        else
                        {
                            var ERROR_NOT_FOUND_CONDITION = "HIDDENGAME_NOT_FOUND_CONDITION";
                            var message = ERROR_NOT_FOUND_CONDITION + ":" + condition.keyword;
                            throw new System.Exception(message);
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }

            public short Code { get { return Asset.code; } }
            private string LoadingImageURL { get { return Asset.loadingImage; } }
            /// <summary>
            /// Each of these path values is computed on first read and kept in its backing field
            /// for later reads.
            /// </summary>
            private string LoadingImageVer { get { return LoadingImageVer_ ?? (LoadingImageVer_ = UriQuery.ParseSimple(LoadingImageURL)); } }
            private string LoadingImageFile { get { return LoadingImageFile_ ?? (LoadingImageFile_ = AssetControl.MakeHiddenLoadingImageFilePath(Code)); } }
            public WWWFile.DownloadPath LoadingImageDownloadPath { get { return LoadingImageDownloadPath_ ?? (LoadingImageDownloadPath_ = new WWWFile.DownloadPath(LoadingImageURL, LoadingImageFile, UriQuery.ParseSimple(LoadingImageURL), false)); } }
            public Difficult? ForceDifficult { get { return Asset.forceDifficult; } }
            /// <summary>
            /// GetHiddenGame compares this with UnityEngine.Random.value, so it works as a chance
            /// on the 0 to 1 scale, and 0 disables the row.
            /// </summary>
            public float Rate { get { return Asset.rate; } }

            public short MusicCode { get { return Asset.musicCode; } }
            public Term ValidDate { get { return com.quaretra.superstar.app.util.TypeUtility.ToTerm(Asset, 5, -5); } }
            public FastArray<Condition> Conditions { get; private set; }

            public override string ToString() { return Asset.ToString(); }
        }

        /// <summary>
        /// Base of every parsed condition. Test is called per row in GetHiddenGame, and each
        /// subclass here reads the state it needs from GameControl rather than from the row passed
        /// in.
        /// </summary>
        public abstract class Condition
        {
            protected Condition() {}
            public CONDITION_TYPE Type { get; private set; }
            public abstract bool Test(Data hd);
        }

        private abstract class ConditionBoolValue : Condition
        {
            public bool Value { get; private set; }
            public ConditionBoolValue(string value) { Value = bool.Parse(value); }
            public override string ToString() { return String.Format("{{Type:{0}, Value:{1}}}", Type, Value); }
        }

        private abstract class ConditionStringValue : Condition
        {
            public string Value { get; private set; }
            public ConditionStringValue(string value) { Value = value; }
            public override string ToString() { return String.Format("{{Type:{0}, Value:{1}}}", Type, Value); }
        }

        private abstract class ConditionMinMax : Condition
        {
            public int Min { get; private set; }
            public int Max { get; private set; }
            /// <summary>
            /// Parses "min,max" as two integers: "3,10" gives Min 3 and Max 10. Contains is
            /// inclusive at both ends, so 3 and 10 pass and 11 fails. A value with fewer than two
            /// parts, or a part that is not a number, throws, and Data then drops the condition.
            /// Parts after the second are ignored.
            /// </summary>
            public ConditionMinMax(string value)
            {
                var strings = value.Split(',');
                Min = int.Parse(strings[0]);
                Max = int.Parse(strings[1]);
            }
            public bool Contains(float value) { return Min <= value && value <= Max; }
            public override string ToString() { return String.Format("{{Type:{0}, Min:{1}, Max:{2}}}", Type, Min, Max); }
        }

        private abstract class ConditionMinMaxF : Condition
        {
            public float Min { get; private set; }
            public float Max { get; private set; }
            public ConditionMinMaxF(string value)
            {
                var strings = value.Split(',');
                Min = float.Parse(strings[0]);
                Max = float.Parse(strings[1]);
            }
            public bool Contains(int value) { return Min <= value && value <= Max; }
            public override string ToString() { return String.Format("{{Type:{0}, Min:{1}, Max:{2}}}", Type, Min, Max); }
        }

        private abstract class ConditionShorts : Condition
        {
            public short[] Values { get; private set; }
            /// <summary>
            /// Parses a comma-separated list such as "1,4,7" into short codes. Contains does a
            /// linear search, so 4 matches and 5 does not. An empty part or a number outside the
            /// short range throws, and Data drops the condition.
            /// </summary>
            public ConditionShorts(string value)
            {
                var strings = value.Split(',');
                Values = new short[strings.Length];
                for (int index = 0; index < Values.Length; ++index)
                {
                    Values[index] = short.Parse(strings[index]);
                }
            }
            public bool Contains(short value)
            {
                for (int index = 0; index < Values.Length; ++index)
                {
                    if (Values[index].Equals(value))
                    {
                        return true;
                    }
                }
                return false;
            }
            public override string ToString()
            {
                var builder = new StringBuilder(Values.Length * 4);
                for (int index = 0; index < Values.Length; ++index)
                {
                    builder.Append(Values[index]).Append(',');
                }
                return String.Format("{{Type:{0}, Values:{1}}}", Type, builder.ToString());
            }
        }

        // - 説明: 作曲者がvalueを含むかどうか
        private class Condition_ComposerContains : ConditionStringValue
        {
            public Condition_ComposerContains(string value) : base(value) { }
            public override bool Test(Data hd)
            {
                var selectedMusic = GameControl.SelectedMusic;
                return selectedMusic.IsContainsComposer(Value);
            }
        }

        // - 説明: 作曲者がvalueと同一かどうか
        private class Condition_ComposerEqual : ConditionStringValue
        {
            public Condition_ComposerEqual(string value) : base(value) { }
            public override bool Test(Data hd)
            {
                var selectedMusic = GameControl.SelectedMusic;
                // Plain string equality, so the match is exact and case-sensitive against the
                // selected music's composer.
                return selectedMusic.Composer == Value;
            }
        }

        // - 説明: カードのグレード値がvalueに含まれているかどうか(min,max)
        private class Condition_CardGradeMinMax : ConditionMinMax
        {
            public Condition_CardGradeMinMax(string value) : base(value) { }
            public override bool Test(Data hd)
            {
                // Passes when at least one card in the results has a grade inside the range.
                // Entries with no score or no card item are skipped, and having no cards at all
                // gives false.
                var results = GameControl.ResultsInstance;
                var scores = results.CardScoresWithExistsCard;
                for (int i = 0; i < scores.Count; i++)
                {
                    var score = scores[i];
                    if (score == null) continue;
                    var item = score.CardItem;
                    if (item == null) continue;
                    if (Contains((int)item.Grade))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        // - 説明: ミスの判定回数がvalueに含まれているかどうか(min,max)
        private class Condition_JudgementMissMinMax : ConditionMinMax
        {
            public Condition_JudgementMissMinMax(string value) : base(value) { }
            public override bool Test(Data hd)
            {
                var results = GameControl.ResultsInstance;
                // The miss count of the finished play is checked against the inclusive range.
                return Contains(results.MissCount);
            }
        }

        // - 説明: グッドの判定回数がvalueに含まれているかどうか(min,max)
        private class Condition_JudgementGoodMinMax : ConditionMinMax
        {
            public Condition_JudgementGoodMinMax(string value) : base(value) { }
            public override bool Test(Data hd)
            {
                var results = GameControl.ResultsInstance;
                return Contains(results.GoodCount);
            }
        }

        // - 説明: パーフェクトの判定回数がvalueに含まれているかどうか(min,max)
        private class Condition_JudgementPerfectMinMax : ConditionMinMax
        {
            public Condition_JudgementPerfectMinMax(string value) : base(value) { }
            public override bool Test(Data hd)
            {
                var results = GameControl.ResultsInstance;
                // The perfect count of the finished play is checked the same way as the other
                // judgement counts.
                return Contains(results.PerfectCount);
            }
        }

        // - 説明: スペシャルパーフェクトの判定回数がvalueに含まれているかどうか(min,max)
        private class Condition_JudgementSPerfectMinMax : ConditionMinMax
        {
            public Condition_JudgementSPerfectMinMax(string value) : base(value) { }
            public override bool Test(Data hd)
            {
                var results = GameControl.ResultsInstance;
                return Contains(results.SPerfectCount);
            }
        }

        // - 説明: スコアがvalueに含まれているかどうか(min,max)
        private class Condition_ScoreMinMax : ConditionMinMax
        {
            public Condition_ScoreMinMax(string value) : base(value) { }
            public override bool Test(Data hd)
            {
                var results = GameControl.ResultsInstance;
                // Compares the total score of the play: a value of "100000,200000" passes for any
                // score from 100000 to 200000.
                return Contains(results.TotalScore);
            }
        }

        // - 説明: 最大コンボ数がvalueに含まれているかどうか(min,max)
        private class Condition_MaxComboMinMax : ConditionMinMax
        {
            public Condition_MaxComboMinMax(string value) : base(value) { }
            public override bool Test(Data hd)
            {
                var results = GameControl.ResultsInstance;
                // Checks the play's maximum combo, inclusive at both ends.
                return Contains(results.MaxCombo);
            }
        }

        // - 説明: グループコードがvalueに含まれているかどうか,で区切られたグループコード配列
        private class Condition_Groups : ConditionShorts
        {
            public Condition_Groups(string value) : base(value) { }
            public override bool Test(Data hd)
            {
                var selectedMusic = GameControl.SelectedMusic;
                // Passes when the selected music's group code is one of the listed codes.
                return Contains(selectedMusic.GroupCode);
            }
        }

        // - 説明: 楽曲コードがvalueに含まれているかどうか,で区切られた楽曲コード配列
        private class Condition_Musics : ConditionShorts
        {
            public Condition_Musics(string value) : base(value) { }
            public override bool Test(Data hd)
            {
                // Checks the selected music's own code against the listed codes.
                return Contains(GameControl.SelectedMusicCode);
            }
        }
    }
}
