using System.Collections.Generic;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.client.model.type;
using Xunit;
using static Game.Tests.StartedProgram;

namespace Game.Tests
{
    [Collection("Program")]
    public class StageTests
    {
        // SelectMusicScene's choice and install (the chart read as IngameLoadingScene reads it), IngameLoadingScene's
        // stage open (a headphone once the tutorial is done), IngameScene's cleared results and ResultScene's
        // CompleteStage: the server records the score and its stars and pays the new best's reward, and the client gets
        // both; the stars then open the next chapter's reward.
        [Fact]
        public unsafe void AStageOpenedAndCompletedWithAScoreGetsTheServersRecordAndReward()
        {
            StartedProgram.SignUpAndLogIn("player1");
            StartedProgram.CompleteTutorial();
            GameControl.SelectedMusicCode = 1;
            GameControl.SelectedDifficult = Difficult.EASY;
            var music = GameControl.SelectedMusic;
            Assert.True(Answer<bool>(cb => AssetControl.DownloadMusic(music, (progress, isDone, isFailed) => { if (isDone) cb(!isFailed); })));
            Assert.True(music.IsInstalled(Difficult.EASY));
            var chart = new SEQ.SeqContext();
            chart.OpenFromUri(WWWFile.DownloadPath.GetFileInstalledUri(music.SeqDownloadPath(Difficult.EASY)));
            Assert.Equal(music.Asset.easyPatternCount, chart.Info->eventCount);

            int headphones = UserControl.Headphone;
            GameControl.PlayMode = GameControl.PLAYMODE_TYPE.Game;
            var results = GameControl.OpenResults();
            bool useHeadphone = GameControl.PlayMode == GameControl.PLAYMODE_TYPE.Game && TutorialControl.IsCompleted;
            Assert.Equal(GameControl.OPENSTAGE_RESULT.Ok, Answer<GameControl.OPENSTAGE_RESULT>(cb => GameControl.OpenStage(cb, useHeadphone)));
            Assert.Equal(headphones - 1, UserControl.Headphone);

            results.IsStageClear = true;
            results.PerfectCount = 40;
            results.SPerfectCount = 60;
            results.MaxCombo = 100;
            results.TotalScore = 600000;
            results.StarCount = GameControl.CalcMusicStarCount(music, results, Difficult.EASY);
            results.IsNewRecord = GameControl.SetRecord_ForClient(1, results.TotalScore, TimeControl.RealTimeMs, GameControl.ToScoreGrade(results.StarCount, Difficult.EASY), null, null);
            List<ProvideControl.Provide> rewards = null;
            Assert.Equal(GameControl.COMPLETESTAGE_RESULT.Ok, Answer<GameControl.COMPLETESTAGE_RESULT>(cb => GameControl.CompleteStage((r, list) => { rewards = list; cb(r); })));
            var reward = Assert.Single(rewards);
            Assert.Equal(ItemCategory.RHYTHM_POINT, reward.ItemType);
            Assert.Equal(GameControl.RPBonusEasy, reward.Quantity);

            Assert.Equal(GameControl.UPDATE_RESULT.Ok, Answer<GameControl.UPDATE_RESULT>(GameControl.Update));
            var record = GameControl.GetRecord(1);
            Assert.Equal(600000, record.highscore);
            Assert.Equal(3, GameControl.GetMusicStarCount_Easy(1));

            // The three stars open the next chapter's reward (SelectMusicScene's reward slot).
            Assert.True(GameControl.IsUnlock_Chapter(ChapterControl.GetData(1)));
            Assert.Equal(GameControl.CHAPTER_REWARD_RESULT.Ok, Answer<GameControl.CHAPTER_REWARD_RESULT>(cb => GameControl.GetChapterReward(1, (r, list) => cb(r))));
            Assert.True(GameControl.IsAlreadyOwnChapterReward(1));
        }

        // The game's currency pays a force unlock: short of diamonds the client refuses it before the server, and the
        // music stays locked.
        [Fact]
        public void AForceUnlockShortOfDiamondsIsRefused()
        {
            StartedProgram.SignUpAndLogIn("player2");
            var music = MusicControl.GetData(2);
            int diamonds = UserControl.Diamond;
            Assert.True(diamonds < music.UnlockPrice);
            Assert.Equal(StoreControl.FORCEUNLOCK_RESULT.CashShortage, Answer<StoreControl.FORCEUNLOCK_RESULT>(cb => StoreControl.BuyForceUnlock(music, cb)));
            Assert.Equal(diamonds, UserControl.Diamond);
            Assert.Null(GameControl.GetRecord(2));
        }
    }
}
