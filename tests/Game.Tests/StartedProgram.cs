using System;
using System.IO;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.scene;
using StandIns;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The program started as the host starts it, against the stand-in server, with its frames run until the Title
    /// menu; the job tests share it and go on from there through the calls their screens make.
    /// </summary>
    public sealed class StartedProgram : IDisposable
    {
        public readonly GameServer Server = new GameServer(System.IO.Path.Combine(AppContext.BaseDirectory, "data"));
        public readonly bool ReachedTitleMenu;
        GameObject root;

        public StartedProgram()
        {
            Environment.SetEnvironmentVariable("SUPERSTAR_SERVER_URL", "http://127.0.0.1:" + Server.Start() + "/");
            root = Host.Program.Start(TestFolder.Path);
            ReachedTitleMenu = Frames(() => AtTitleMenu, 3000);
        }

        /// <summary>Quits the program and starts it again on the same folder, as the user does.</summary>
        public void Restart()
        {
            Host.Program.Stop(root);
            root = Host.Program.Start(TestFolder.Path);
        }

        public static bool AtTitleMenu
        {
            get { return SceneControl.SceneInstance is TitleScene title && title.State == (int)TitleScene.STATE.TitleMenu; }
        }

        /// <summary>
        /// A new guest account signed up and logged in through LoginControl, as the Title's new game does it when
        /// no channel account is kept; the job tests that need a user of their own start with it.
        /// </summary>
        public static void SignUpAndLogIn(string nickname)
        {
            LoginControl.ClearAccount();
            LoginControl.ClearChannelAccount();
            Assert.Equal(LoginControl.SIGNUP_RESULT.Ok, Answer<LoginControl.SIGNUP_RESULT>(cb => LoginControl.SignUp(0, nickname, LocaleControl.LanguageCode, cb)));
            Assert.Equal(LoginControl.LOGIN_RESULT.Ok, Answer<LoginControl.LOGIN_RESULT>(cb => LoginControl.LoginAuto((r, list) => cb(r))));
        }

        /// <summary>The logged-in user's tutorial steps, each sent as the tutorial mask sends it.</summary>
        public static void CompleteTutorial()
        {
            while (!TutorialControl.IsCompleted)
            {
                var step = TutorialControl.Step;
                TutorialControl.Synchronize();
                Assert.True(Frames(() => TutorialControl.Step != step));
            }
        }

        /// <summary>Runs a control call that answers through its callback, with frames until it has answered; gives the answer.</summary>
        public static T Answer<T>(Action<Action<T>> call)
        {
            T got = default(T);
            bool answered = false;
            call(r => { got = r; answered = true; });
            Assert.True(Frames(() => answered));
            return got;
        }

        /// <summary>Runs frames until done() or max frames; gives done().</summary>
        public static bool Frames(Func<bool> done, int max = 1200)
        {
            Host.Program.Run(max, done);
            return done();
        }

        public void Dispose()
        {
            Host.Program.Stop(root);
            Server.Stop();
            Environment.SetEnvironmentVariable("SUPERSTAR_SERVER_URL", null);
        }
    }

    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<StartedProgram> { }
}
