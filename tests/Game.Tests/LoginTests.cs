using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.control.external;
using Xunit;

namespace Game.Tests
{
    [Collection("Program")]
    public class LoginTests
    {
        readonly StartedProgram program;
        public LoginTests(StartedProgram program) { this.program = program; }

        // The Title's new game: the channel SDK's sign-in, the login that finds no user, SignUp with the nickname,
        // LoginAuto, then the tutorial. Started again once the tutorial is done, the Title logs the user in by
        // itself and asks for the Lobby.
        [Fact]
        public void ANewUserSignsUpToTheTutorialAndAReturningUserIsLoggedInToTheLobby()
        {
            AnySdkControl.SDK_LOGIN_RESULT? sdk = null;
            AnySdkControl.LoginToSdk(r => sdk = r);
            Assert.Equal(AnySdkControl.SDK_LOGIN_RESULT.Login, sdk);
            LoginControl.LOGIN_RESULT? logged = null;
            LoginControl.LoginAuto((r, list) => logged = r);
            StartedProgram.Frames(() => logged != null);
            Assert.Equal(LoginControl.LOGIN_RESULT.UserNotFound, logged);

            LoginControl.SIGNUP_RESULT? signedUp = null;
            LoginControl.SignUp(0, "newcomer", LocaleControl.LanguageCode, r => signedUp = r);
            StartedProgram.Frames(() => signedUp != null);
            Assert.Equal(LoginControl.SIGNUP_RESULT.Ok, signedUp);
            logged = null;
            LoginControl.LoginAuto((r, list) => logged = r);
            StartedProgram.Frames(() => logged != null);
            Assert.Equal(LoginControl.LOGIN_RESULT.Ok, logged);
            Assert.Equal("newcomer", UserControl.Nickname);
            Assert.True(TutorialControl.PlayTutorialAutoSync());
            Assert.True(StartedProgram.Frames(() => SceneControl.SceneId == SceneControl.SCENE_TYPE.IngameLoading));

            StartedProgram.CompleteTutorial();
            program.Restart();
            Assert.True(StartedProgram.Frames(() => SceneControl.SceneId == SceneControl.SCENE_TYPE.Lobby, 3000));
            Assert.Equal("newcomer", UserControl.Nickname);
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
