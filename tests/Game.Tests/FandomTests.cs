using System;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.client.model.type;
using Xunit;
using static Game.Tests.StartedProgram;
using F = com.quaretra.superstar.app.control.contents.FandomControl;

namespace Game.Tests
{
    [Collection("Program")]
    public class FandomTests
    {
        public FandomTests(StartedProgram program) { }

        /// <summary>The account LoginControl keeps, to log it in again later as the Title does.</summary>
        static (AuthProvider auth, string code, string token) Kept()
        {
            return (LoginControl.Auth, LoginControl.AccountCode, LoginControl.LoginAccessToken);
        }

        /// <summary>Logs a kept account in again: SetupAccount, then LoginAuto as the Title logs in the account it keeps.</summary>
        static void LogIn((AuthProvider auth, string code, string token) account)
        {
            LoginControl.SetupAccount(account.auth, account.code, account.token);
            Assert.Equal(LoginControl.LOGIN_RESULT.Ok, Answer<LoginControl.LOGIN_RESULT>(cb => LoginControl.LoginAuto((r, list) => cb(r))));
        }

        /// <summary>
        /// The Lobby's fandom button for a user in no club: GetMyFandom, GetMyJoinQueueList, the artist popup
        /// (group 8 when none was chosen; it must be among the groups shown) and the club list of that group.
        /// </summary>
        static F.GET_LIST_RESULT OpenClubList()
        {
            Assert.Equal(F.GET_MY_FANDOM_RESULT.Ok, Answer<F.GET_MY_FANDOM_RESULT>(F.GetMyFandom));
            Assert.False(F.MyFandom.IsValid);
            Assert.Equal(F.GET_MY_JOIN_QUEUE_LIST_RESULT.Ok, Answer<F.GET_MY_JOIN_QUEUE_LIST_RESULT>(F.GetMyJoinQueueList));
            F.SelectGroupID = 8;
            Assert.Contains(InventoryControl.DisplayGroupList, g => g.Group.Code == F.SelectGroupID);
            return Answer<F.GET_LIST_RESULT>(cb => F.GetList(false, F.SelectGroupID, cb));
        }

        /// <summary>The Lobby's fandom button for a member: GetMyFandom, then GetInformation of the user's club.</summary>
        static void OpenMyClub()
        {
            Assert.Equal(F.GET_MY_FANDOM_RESULT.Ok, Answer<F.GET_MY_FANDOM_RESULT>(F.GetMyFandom));
            Assert.Equal(F.GET_INFORMATION_RESULT.Ok, Answer<F.GET_INFORMATION_RESULT>(cb => F.GetInformation(F.MyFandomId.Value, (r, i) => cb(r))));
        }

        // The create menu checks the name and creates the club for its price; a second account finds it by
        // search, opens it and asks to join; the master accepts from the join tab; the new member cheers,
        // donates and leaves.
        [Fact]
        public void AClubIsCreatedFoundJoinedCheeredAndLeftAcrossTwoAccounts()
        {
            StartedProgram.SignUpAndLogIn("fanmaster");
            var master = Kept();
            Assert.NotEqual(F.GET_LIST_RESULT.Except, OpenClubList());
            Assert.Equal(F.IS_AVAILABLE_NAME_RESULT.Ok, Answer<F.IS_AVAILABLE_NAME_RESULT>(cb => F.IsAvailableName("Starlights", cb)));
            int diamonds = UserControl.Diamond;
            Assert.Equal(F.CREATE_RESULT.Ok, Answer<F.CREATE_RESULT>(cb => F.Create("Starlights", F.SelectGroupID, cb)));
            Assert.Equal(diamonds - F.CreatePrice, UserControl.Diamond);
            Assert.Equal(FandomMemberType.MASTER, F.MyType);
            long club = F.MyFandomId.Value;

            StartedProgram.SignUpAndLogIn("fanjoiner");
            var joiner = Kept();
            Assert.Equal(F.GET_LIST_RESULT.OkEnd, OpenClubList());
            Assert.Equal(F.SEARCH_RESULT.OkEnd, Answer<F.SEARCH_RESULT>(cb => F.Search(false, F.SelectGroupID, "Starlights", cb)));
            Assert.Equal(club, F.DisplaySearchList[0].ObjectID);
            Assert.Equal(F.GET_INFORMATION_RESULT.Ok, Answer<F.GET_INFORMATION_RESULT>(cb => F.GetInformation(club, (r, i) => cb(r))));
            Assert.Equal(F.JOIN_RESULT.Ok, Answer<F.JOIN_RESULT>(cb => F.Join(club, cb)));
            Assert.Equal(FandomJoinStatus.WAIT, F.MyJoinQueueMap[club].Status);

            LogIn(master);
            OpenMyClub();
            Assert.Equal(F.GET_JOIN_QUEUE_LIST_RESULT.Ok, Answer<F.GET_JOIN_QUEUE_LIST_RESULT>(F.GetJoinQueueList));
            var asked = F.DisplayJoinMemberList[0];
            Assert.Equal("fanjoiner", asked.Name);
            Assert.Equal(F.ACCEPT_JOIN_RESULT.Ok, Answer<F.ACCEPT_JOIN_RESULT>(cb => F.AcceptJoin(asked.ObjectID, asked.UserObjectID, cb)));
            Assert.Equal(2, F.MyFandomInfo.MemberList.Count);

            LogIn(joiner);
            OpenMyClub();
            Assert.Equal(FandomMemberType.MEMBER, F.MyType);
            Assert.True(F.IsAvailableCheer);
            int cheers = F.RemainingCheerCount;
            var flower = FandomCheerControl.Find(0);
            Assert.Equal(F.CHEER_RESULT.Ok, Answer<F.CHEER_RESULT>(cb => F.Cheer(flower, cb)));
            Assert.Equal(cheers - 1, F.RemainingCheerCount);
            Assert.Equal(flower.Quantity + flower.BonusQuantity, F.MyFandomInfo.Group.AccrueExp);
            Assert.True(F.IsAvailableDonate);
            Assert.Equal(F.DONATE_RESULT.Ok, Answer<F.DONATE_RESULT>(cb => F.Donate(FandomDonateControl.Find(0), cb)));
            Assert.False(F.IsAvailableDonate);
            Assert.Equal(F.LEAVE_RESULT.Ok, Answer<F.LEAVE_RESULT>(F.Leave));
            Assert.False(F.MyFandom.IsValid);
        }

        // The create menu's name check refuses a name another club holds, and a Create sent with it anyway
        // is refused with the price kept.
        [Fact]
        public void ANameAnotherClubHoldsIsRefused()
        {
            StartedProgram.SignUpAndLogIn("firstclub");
            OpenClubList();
            Assert.Equal(F.CREATE_RESULT.Ok, Answer<F.CREATE_RESULT>(cb => F.Create("Moonbeams", F.SelectGroupID, cb)));

            StartedProgram.SignUpAndLogIn("sameclub");
            OpenClubList();
            Assert.Equal(F.IS_AVAILABLE_NAME_RESULT.DuplicateFandomName, Answer<F.IS_AVAILABLE_NAME_RESULT>(cb => F.IsAvailableName("Moonbeams", cb)));
            int diamonds = UserControl.Diamond;
            Assert.Equal(F.CREATE_RESULT.DuplicateFandomName, Answer<F.CREATE_RESULT>(cb => F.Create("Moonbeams", F.SelectGroupID, cb)));
            Assert.Equal(diamonds, UserControl.Diamond);
            Assert.False(F.MyFandom.IsValid);
        }
    }
}
