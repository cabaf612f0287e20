using System;
using System.IO;
using com.quaretra.superstar.app.control;
using StandIns;
using Xunit;

namespace Game.Tests
{
    public class StartupTests
    {
        // The host's start against the stand-in server: Startup opens the systems and NetworkControl finds the
        // chosen server and syncs the time with it.
        [Fact]
        public void StartupReachesTheServerThroughTheChosenUrl()
        {
            var server = new GameServer(Path.Combine(AppContext.BaseDirectory, "data"));
            Environment.SetEnvironmentVariable("SUPERSTAR_SERVER_URL", "http://127.0.0.1:" + server.Start() + "/");
            var root = Host.Program.Start(Path.Combine(Path.GetTempPath(), "startup-test-" + Guid.NewGuid().ToString("N")));
            try
            {
                Host.Program.Run(600, () => NetworkControl.IsDone);

                Assert.True(NetworkControl.IsDone);
                Assert.Equal(NetworkControl.SERVER_STATE.Online, NetworkControl.ServerState);
                Assert.Equal(SceneControl.SCENE_TYPE.Entry, SceneControl.SceneId);
            }
            finally
            {
                Host.Program.Stop(root);
                server.Stop();
                Environment.SetEnvironmentVariable("SUPERSTAR_SERVER_URL", null);
            }
        }
    }
}
