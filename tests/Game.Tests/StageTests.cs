using System.Collections.Generic;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.client.model.type;
using Xunit;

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
            bool? installed = null;
            AssetControl.DownloadMusic(music, (progress, isDone, isFailed) => { if (isDone) installed = !isFailed; });
            StartedProgram.Frames(() => installed != null);
            Assert.True(installed);
            Assert.True(music.IsInstalled(Difficult.EASY));
            var chart = new SEQ.SeqContext();
            chart.OpenFromUri(WWWFile.DownloadPath.GetFileInstalledUri(music.SeqDownloadPath(Difficult.EASY)));
            Assert.Equal(music.Asset.easyPatternCount, chart.Info->eventCount);

            int headphones = UserControl.Headphone;
            GameControl.PlayMode = GameControl.PLAYMODE_TYPE.Game;
            var results = GameControl.OpenResults();
            GameControl.OPENSTAGE_RESULT? opened = null;
            GameControl.OpenStage(r => opened = r, GameControl.PlayMode == GameControl.PLAYMODE_TYPE.Game && TutorialControl.IsCompleted);
            StartedProgram.Frames(() => opened != null);
            Assert.Equal(GameControl.OPENSTAGE_RESULT.Ok, opened);
            Assert.Equal(headphones - 1, UserControl.Headphone);

            results.IsStageClear = true;
            results.PerfectCount = 40;
            results.SPerfectCount = 60;
            results.MaxCombo = 100;
            results.TotalScore = 600000;
            results.StarCount = GameControl.CalcMusicStarCount(music, results, Difficult.EASY);
            results.IsNewRecord = GameControl.SetRecord_ForClient(1, results.TotalScore, TimeControl.RealTimeMs, GameControl.ToScoreGrade(results.StarCount, Difficult.EASY), null, null);
            List<ProvideControl.Provide> rewards = null;
            GameControl.COMPLETESTAGE_RESULT? completed = null;
            GameControl.CompleteStage((r, list) => { completed = r; rewards = list; });
            StartedProgram.Frames(() => completed != null);
            Assert.Equal(GameControl.COMPLETESTAGE_RESULT.Ok, completed);
            var reward = Assert.Single(rewards);
            Assert.Equal(ItemCategory.RHYTHM_POINT, reward.ItemType);
            Assert.Equal(GameControl.RPBonusEasy, reward.Quantity);

            GameControl.UPDATE_RESULT? updated = null;
            GameControl.Update(r => updated = r);
            StartedProgram.Frames(() => updated != null);
            var record = GameControl.GetRecord(1);
            Assert.Equal(600000, record.highscore);
            Assert.Equal(3, GameControl.GetMusicStarCount_Easy(1));

            // The three stars open the next chapter's reward (SelectMusicScene's reward slot).
            Assert.True(GameControl.IsUnlock_Chapter(ChapterControl.GetData(1)));
            GameControl.CHAPTER_REWARD_RESULT? chapter = null;
            GameControl.GetChapterReward(1, (r, list) => chapter = r);
            StartedProgram.Frames(() => chapter != null);
            Assert.Equal(GameControl.CHAPTER_REWARD_RESULT.Ok, chapter);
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
            StoreControl.FORCEUNLOCK_RESULT? result = null;
            StoreControl.BuyForceUnlock(music, r => result = r);
            StartedProgram.Frames(() => result != null);

            Assert.Equal(StoreControl.FORCEUNLOCK_RESULT.CashShortage, result);
            Assert.Equal(diamonds, UserControl.Diamond);
            Assert.Null(GameControl.GetRecord(2));
        }
    }
}
