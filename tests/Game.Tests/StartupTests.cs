using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.storage;
using Xunit;

namespace Game.Tests
{
    [Collection("Program")]
    public class StartupTests
    {
        readonly StartedProgram program;
        public StartupTests(StartedProgram program) { this.program = program; }

        // The host's start against the stand-in server: Startup opens the systems, NetworkControl syncs the time,
        // Entry loads the emblems and opens Title, whose asset update downloads and opens the tables; then the
        // Title menu waits for the user.
        [Fact]
        public void TheStartGoesThroughEntryAndTheAssetUpdateToTheTitleMenu()
        {
            Assert.True(program.ReachedTitleMenu);
            Assert.Equal(NetworkControl.SERVER_STATE.Online, NetworkControl.ServerState);
            Assert.True(EmblemInfo.IsLoaded);
            Assert.Equal(AssetControl.STATE.Done, AssetControl.State);
            Assert.Equal(1, AssetControl.InstalledAssetVersion);
            Assert.NotNull(Storage<short, MusicData>.Find(1));
        }
    }
}
