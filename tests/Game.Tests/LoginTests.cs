using System.IO;
using System.Net.Http;
using System.Text;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.control.external;
using com.quaretra.superstar.client;
using com.quaretra.superstar.client.model.type;
using Newtonsoft.Json.Linq;
using Xunit;
using static Game.Tests.StartedProgram;

namespace Game.Tests
{
    [Collection("Program")]
    public class LoginTests
    {
        readonly StartedProgram program;
        public LoginTests(StartedProgram program) { this.program = program; }

        // The Title's new game: the channel SDK's sign-in, the login that finds no user, SignUp with the nickname,
        // LoginAuto, then the tutorial. Started again once the tutorial is done, the Title logs the user in by
        // itself and asks for the Lobby, and the error log still takes the errors.
        [Fact]
        public void ANewUserSignsUpToTheTutorialAndAReturningUserIsLoggedInToTheLobby()
        {
            Assert.Equal(AnySdkControl.SDK_LOGIN_RESULT.Login, Answer<AnySdkControl.SDK_LOGIN_RESULT>(AnySdkControl.LoginToSdk));
            Assert.Equal(LoginControl.LOGIN_RESULT.UserNotFound, Answer<LoginControl.LOGIN_RESULT>(cb => LoginControl.LoginAuto((r, list) => cb(r))));

            Assert.Equal(LoginControl.SIGNUP_RESULT.Ok, Answer<LoginControl.SIGNUP_RESULT>(cb => LoginControl.SignUp(0, "newcomer", LocaleControl.LanguageCode, cb)));
            Assert.Equal(LoginControl.LOGIN_RESULT.Ok, Answer<LoginControl.LOGIN_RESULT>(cb => LoginControl.LoginAuto((r, list) => cb(r))));
            Assert.Equal("newcomer", UserControl.Nickname);
            Assert.True(TutorialControl.PlayTutorialAutoSync());
            Assert.True(StartedProgram.Frames(() => SceneControl.SceneId == SceneControl.SCENE_TYPE.IngameLoading));

            StartedProgram.CompleteTutorial();
            program.Restart();
            Assert.True(StartedProgram.Frames(() => SceneControl.SceneId == SceneControl.SCENE_TYPE.Lobby, 3000));
            Assert.Equal("newcomer", UserControl.Nickname);
            UnityEngine.Debug.LogError("after the restart");
            Assert.Contains("after the restart", File.ReadAllText(UnityPath.DocumentPath + "/ss_error.txt"));
        }

        // Logged in on another device, which takes the session and deletes the account, a request's expired token
        // can't be refreshed: the request ends at the restart popup, which holds the client, and is not sent again.
        [Fact]
        public void ARequestWhoseTokenCantBeRefreshedEndsAtTheRestartPopup()
        {
            SignUpAndLogIn("elsewhere");
            var otherDevice = new HttpClient();
            JObject Send(string method, params object[] paramz)
            {
                var body = new JObject { ["class"] = "Account", ["method"] = method, ["params"] = JArray.FromObject(paramz) };
                var reply = otherDevice.PostAsync(Client.endpoint, new StringContent(body.ToString(), Encoding.UTF8, "application/json")).Result;
                return JObject.Parse(reply.Content.ReadAsStringAsync().Result);
            }
            var login = Send("login", (int)AuthProvider.TEMP, LoginControl.AccountCode, LoginControl.LoginAccessToken, LoginControl.ChannelIdNumber, true);
            Assert.Equal(0, (int)Send("delete", (long)login["result"]["user"]["objectID"], (string)login["invoke"][0]["params"][0])["code"]);

            bool answered = false;
            MessageControl.GetMessageList(true, r => answered = true);
            Assert.True(StartedProgram.Frames(() => Client.instance.isPaused, 300));
            Assert.False(answered);
            Assert.False(UserControl.IsOpened);
            Client.instance.pause(false);
        }

        // The Title's nickname check refuses a nickname shorter than the minimum the server's config sets, so
        // the OK button that would sign up stays off.
        [Fact]
        public void ANicknameShorterThanTheMinimumIsRefusedByTheTitlesCheck()
        {
            Assert.Equal(2, LoginControl.NicknameMinLength);
            Assert.False("a".IsValidLengthEx(LoginControl.NicknameMinLength, LoginControl.NicknameMaxLength));
            Assert.True("ab".IsValidLengthEx(LoginControl.NicknameMinLength, LoginControl.NicknameMaxLength));
        }
    }
}
