using System;
using System.Collections.Generic;
using System.Linq;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.client;
using com.quaretra.superstar.client.command;
using GameCommand = com.quaretra.superstar.client.command.Game;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.type;
using StandIns;
using Xunit;
using static Game.Tests.StartedProgram;

namespace Game.Tests
{
    [Collection("Program")]
    public class LobbyTests
    {
        // The Lobby's rank panels fill the weekly and daily tables with the player's league, padded with NPCs. A player
        // who started a week ago is alone in a league of that week; the server refuses its reward while the week runs.
        // Once the week is over, the reward calls of the Lobby's reward popups pay its first place once: the weekly
        // class goes up, the daily rank is first, and the next ranking is a new league of the higher class. A music's
        // ranking loads as the music selection asks for it, with the records played on it.
        [Fact]
        public void TheLeaguesRankThePlayerAndPayAnEndedPeriodsRewardOnce()
        {
            try
            {
                GameServer.ClockOffset = TimeSpan.FromDays(-7);
                StartedProgram.SignUpAndLogIn("leaguer");
                Assert.Equal(LeagueWeeklyControl.LEAGUE_GET_RANK_RESULT.Ok, Answer<object>(cb => LeagueWeeklyControl.GetRank(r => cb(r))));
                Assert.Equal(LeagueDailyControl.LEAGUE_GET_RANK_RESULT.Ok, Answer<object>(cb => LeagueDailyControl.GetRank(r => cb(r))));
                Assert.Equal(LeagueWeeklyControl.MaxCount, LeagueWeeklyControl.RankingList.Count);
                Assert.True(LeagueWeeklyControl.Find(0).IsMe);
                Assert.True(LeagueDailyControl.Find(0).IsMe);
                Assert.All(LeagueDailyControl.RankingList, r => Assert.NotEmpty(r.Name));
                Assert.Equal(LeagueWeeklyControl.LEAGUE_GET_REWARD_RESULT.NotRewardTiming,
                    Answer<object>(cb => LeagueWeeklyControl.GetReward((r, reward) => cb(r))));
            }
            finally { GameServer.ClockOffset = TimeSpan.Zero; }

            Answer<object>(cb => LeagueWeeklyControl.GetRank(r => cb(r)));
            Answer<object>(cb => LeagueDailyControl.GetRank(r => cb(r)));
            Assert.True(LeagueWeeklyControl.IsReward && LeagueDailyControl.IsReward);
            LeagueWeeklyControl.Reward weekly = null;
            Assert.Equal(LeagueWeeklyControl.LEAGUE_GET_REWARD_RESULT.Ok,
                Answer<object>(cb => LeagueWeeklyControl.GetReward((r, reward) => { weekly = reward; cb(r); })));
            Assert.Equal(0, weekly.MyRanking.Rank);
            Assert.Equal(LeagueWeeklyClass.CLASS_B, weekly.UpdateClass);
            Assert.Equal((ItemCategory.DIAMOND, 10), (weekly.ProvideList[0].ItemType, weekly.ProvideList[0].Quantity));
            Assert.Equal(LeagueWeeklyControl.LEAGUE_GET_REWARD_RESULT.HaveReward,
                Answer<object>(cb => LeagueWeeklyControl.GetReward((r, reward) => cb(r))));
            LeagueDailyControl.Reward daily = null;
            Assert.Equal(LeagueDailyControl.LEAGUE_GET_REWARD_RESULT.Ok,
                Answer<object>(cb => LeagueDailyControl.GetReward((r, reward) => { daily = reward; cb(r); })));
            Assert.Equal(0, daily.Rank);
            Assert.Equal(ItemCategory.RHYTHM_POINT, daily.ProvideList[0].ItemType);

            Answer<object>(cb => LeagueWeeklyControl.GetRank(r => cb(r)));
            Assert.False(LeagueWeeklyControl.IsReward);
            Assert.Equal(LeagueWeeklyClass.CLASS_B, LeagueWeeklyControl.LeagueClass);

            short music = MusicControl.Map.Keys.First();
            var ranking = Answer<MusicRankingControl.Data>(cb => MusicRankingControl.LoadRankData(music, true, cb));
            Assert.Equal(music, ranking.Code);
            Assert.All(ranking.List, r => Assert.True(0 < r.Score));
        }

        // The postbox as MessageListPopup and MessageContentsPopup use it: the notices pulled and the list got, one
        // gift taken, the rest taken all at once, the notice deleted; what is taken or deleted is gone from the
        // list, and stays gone when the list is got again.
        [Fact]
        public void PostboxGiftsAreTakenAndMessagesDeletedAndStayGone()
        {
            StartedProgram.SignUpAndLogIn("postman");
            foreach (var coupon in new[] { "WELCOME1", "WELCOME2" })
                Answer<object>(cb => PromotionControl.UseCoupon(coupon, r => cb(r)));
            Assert.Equal(MessageControl.GET_MESSAGE_LIST_RESULT.Ok, Answer<object>(cb => MessageControl.GetMessageList(true, r => cb(r))));
            Assert.Equal(3, MessageControl.DisplayList.Count);
            Assert.True(MessageControl.HasReceipt());
            var gift = MessageControl.DisplayList.First(m => m.IsReceipt);
            List<ProvideControl.Provide> taken = null;
            Assert.Equal(MessageControl.TAKE_ATTACHMENT_RESULT.Ok,
                Answer<object>(cb => MessageControl.TakeAttachment(gift.IsInvenFullMsg, gift.ObjectID, (r, list) => { taken = list; cb(r); })));
            Assert.Equal((gift.ProvideItem, gift.Quantity), (taken[0].ItemType, taken[0].Quantity));
            Assert.DoesNotContain(gift, MessageControl.DisplayList);
            Assert.Equal(MessageControl.TAKE_ATTACHMENT_ALL_RESULT.OK,
                Answer<object>(cb => MessageControl.TakeAttachmentAll((r, list) => { taken = list; cb(r); })));
            Assert.Single(taken);
            Assert.False(MessageControl.HasReceipt());
            Answer<object>(cb => MessageControl.GetMessageList(true, r => cb(r)));
            var notice = Assert.Single(MessageControl.DisplayList);
            Assert.Equal(MessageType.NOTICE, notice.Type);
            Assert.True(notice.IsManagerSend);
            Assert.Equal(MessageControl.DELETE_RESULT.Ok, Answer<object>(cb => MessageControl.Delete(notice.ObjectID, r => cb(r))));
            Answer<object>(cb => MessageControl.GetMessageList(true, r => cb(r)));
            Assert.Empty(MessageControl.DisplayList);
        }

        // CouponPopup sends the coupon: used once, then refused as used; an unknown one is refused as unknown. The
        // Lobby's event button gets the events for CKEventPopup: diamonds spent on a new nickname move the diamond
        // event, whose first step's reward is taken once.
        [Fact]
        public void ACouponIsUsedOnceAndAnEventStepsRewardIsTakenOnce()
        {
            StartedProgram.SignUpAndLogIn("couponer");
            Assert.Equal(PromotionControl.USE_COUPON_RESULT.Ok, Answer<object>(cb => PromotionControl.UseCoupon("WELCOME1", r => cb(r))));
            Assert.True(PromotionControl.IsUsed);
            Assert.Equal(PromotionControl.USE_COUPON_RESULT.AlreadyUsedCoupon, Answer<object>(cb => PromotionControl.UseCoupon("WELCOME1", r => cb(r))));
            Assert.Equal(PromotionControl.USE_COUPON_RESULT.NotExistCoupon, Answer<object>(cb => PromotionControl.UseCoupon("NOSUCH00", r => cb(r))));

            Answer<object>(cb => UserControl.ChangeNickname("couponer2", r => cb(r)));
            Assert.Equal(PromotionControl.GET_STATUS_RESULT.Ok,
                Answer<object>(cb => PromotionControl.GetStatus(LocaleControl.LanguageCode, LoginControl.ChannelIdNumber, r => cb(r))));
            var ev = PromotionControl.EventList.First(e => e.Data.Type == EventCategory.CONSUME_DIAMOND);
            Assert.Equal(UserControl.NicknameChangeDiamondCost, ev.Value);
            Assert.Equal(PromotionControl.REWARD_TYPE.Receipt, ev.RewardStatus()[0]);
            List<ProvideControl.Provide> reward = null;
            Assert.Equal(PromotionControl.GET_REWARD_RESULT.Ok, Answer<object>(cb => PromotionControl.GetReward(ev.EventID, 1, (r, list) => { reward = list; cb(r); })));
            Assert.Equal(ev.Step[0].Data.Item[0].Quantity, reward[0].Quantity);
            Assert.Equal(PromotionControl.GET_REWARD_RESULT.Except, Answer<object>(cb => PromotionControl.GetReward(ev.EventID, 1, (r, list) => cb(r))));
            Answer<object>(cb => PromotionControl.GetStatus(LocaleControl.LanguageCode, LoginControl.ChannelIdNumber, r => cb(r)));
            Assert.Equal(PromotionControl.REWARD_TYPE.Take, PromotionControl.EventList.First(e => e.EventID == ev.EventID).RewardStatus()[0]);
        }

        // EditPopup checks and changes the nickname (for diamonds, the user has no changer) and the profile artist;
        // the country flag is changed. A name too short is refused by the check; logged in again, the user is as
        // the server keeps it.
        [Fact]
        public void TheUserChangesNicknameProfileArtistAndCountryFlag()
        {
            StartedProgram.SignUpAndLogIn("profiler");
            int diamond = UserControl.Diamond;
            Assert.Equal(UserControl.VALID_NICKNNAME_RESULT.Ok, Answer<object>(cb => UserControl.ValidNickname("profiler2", r => cb(r))));
            Assert.Equal(UserControl.CHANGE_NICKNNAME_RESULT.Ok, Answer<object>(cb => UserControl.ChangeNickname("profiler2", r => cb(r))));
            Assert.Equal(diamond - UserControl.NicknameChangeDiamondCost, UserControl.Diamond);
            Assert.Equal(UserControl.VALID_NICKNNAME_RESULT.BadNickname, Answer<object>(cb => UserControl.ValidNickname("p", r => cb(r))));
            var artist = ArtistControl.Map.Values.First(a => a.IsProfileImage);
            Assert.Equal(UserControl.CHANGE_PROFILE_RESULT.Ok, Answer<object>(cb => UserControl.ChangeProfileArtist(artist, r => cb(r))));
            Assert.Equal(UserControl.CHANGE_COUNTRY_RESULT.Ok, Answer<object>(cb => UserControl.ChangeCountryFlag(CountryFlag.KR, r => cb(r))));

            Assert.Equal(LoginControl.LOGIN_RESULT.Ok, Answer<object>(cb => LoginControl.LoginAuto((r, list) => cb(r))));
            Assert.Equal("profiler2", UserControl.Nickname);
            Assert.Equal(diamond - UserControl.NicknameChangeDiamondCost, UserControl.Diamond);
            Assert.Equal(artist.Code, UserControl.ProfileArtist.Code);
            Assert.Equal(CountryFlag.KR, UserControl.CountryFlag);
        }

        // LanguagePopup sends the language chosen: the client's language code and its locale texts change, and the
        // server keeps the language for the next login; then back again.
        [Fact]
        public void TheLanguageChosenChangesTheLocaleTexts()
        {
            StartedProgram.SignUpAndLogIn("linguist");
            short before = LocaleControl.LanguageCode;
            string text = LocaleControl.GetString(40803001);
            Assert.NotEmpty(text);
            Assert.Equal(UserControl.CHANGE_LANGUAGE_RESULT.Ok, Answer<object>(cb => UserControl.ChangeLanguage((short)Language.enUS, r => cb(r))));
            Assert.Equal((short)Language.enUS, LocaleControl.LanguageCode);
            Assert.NotEqual(text, LocaleControl.GetString(40803001));
            Answer<object>(cb => LoginControl.LoginAuto((r, list) => cb(r)));
            Assert.Equal((short)Language.enUS, UserControl.Language);

            Assert.Equal(UserControl.CHANGE_LANGUAGE_RESULT.Ok, Answer<object>(cb => UserControl.ChangeLanguage(before, r => cb(r))));
            Assert.Equal(text, LocaleControl.GetString(40803001));
        }

        // Attendance and daily missions have no screen; their client calls run against the server: the day is
        // checked once (a second check is refused) and its gift posted, a missed day made up; a mission reached
        // (diamonds spent on a nickname) is rewarded once.
        [Fact]
        public void AttendanceIsCheckedOnceADayAndAReachedMissionIsRewardedOnce()
        {
            StartedProgram.SignUpAndLogIn("attendee");
            // months: the year and month; days: the user's nth day of attendance in it.
            int months = TimeControl.CurrentTime.Year * 100 + TimeControl.CurrentTime.Month;
            Assert.True(Answer<Client.NetworkHandler>(cb => Attendance.checkAttendance(cb, months, 1)).isSucceed);
            Assert.False(Answer<Client.NetworkHandler>(cb => Attendance.checkAttendance(cb, months, 1)).isSucceed);
            Assert.True(Answer<Client.NetworkHandler>(cb => Attendance.requestReplenishment(cb, VersionControl.VersionString, LoginControl.ChannelId, LoginControl.ChannelIdNumber, months, 2, 2)).isSucceed);
            AttendanceInfo info = null;
            Answer<Client.NetworkHandler>(cb => Attendance.getAttendanceInfo((h, i) => { info = i; cb(h); }, months, 2));
            Assert.Equal((true, true, false, 1), (info.day1, info.day2, info.day3, (int)info.consecutiveCount));
            Answer<object>(cb => MessageControl.GetMessageList(true, r => cb(r)));
            Assert.Contains(MessageControl.DisplayList, m => m.IsReceipt);

            Answer<object>(cb => UserControl.ChangeNickname("attendee2", r => cb(r)));
            MissionDaliyStatus[] missions = null;
            Answer<Client.NetworkHandler>(cb => GameCommand.getMissionStatus((h, list) => { missions = list; cb(h); }));
            var spent = missions.First(m => m.type == (int)MissionDailyType.CONSUME_DIAMOND);
            Assert.False(spent.isTakeReward);
            List<RecentProvide> reward = null;
            Assert.True(Answer<Client.NetworkHandler>(cb => GameCommand.getMissionReward((h, list) => { reward = list; cb(h); }, spent.missionID)).isSucceed);
            Assert.Equal(MissionDailyControl.Find(spent.missionID).Item.Quantity, reward[0].quantity);
            Assert.False(Answer<Client.NetworkHandler>(cb => GameCommand.getMissionReward((h, list) => cb(h), spent.missionID)).isSucceed);
        }
    }
}
