using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using com.quaretra.superstar.client;
using com.quaretra.superstar.client.command;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.type;
using StandIns;
using Xunit;

namespace Game.Tests
{
    [Collection("Client")]
    public class GameServerTests : IDisposable
    {
        const int Channel = 1000000002;
        readonly GameServer server = new GameServer(Path.Combine(AppContext.BaseDirectory, "data"));

        public GameServerTests() { Client.endpoint = "http://127.0.0.1:" + server.Start() + "/"; }
        public void Dispose() { server.Stop(); }

        // The frame loop: NetworkControl.Update calls updateDispose once per frame.
        static void Pump(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed.TotalSeconds < 10) { Client.NetworkHandler.updateDispose(); Thread.Sleep(5); }
        }

        // As the client starts: the asset bundle first (AssetControl), then LoginControl.SignUp's three calls.
        static (Client.NetworkHandler handle, Player player) SignUpAndLogin(string nickname)
        {
            bool assets = false;
            Platform.checkAssetBundle((h, bundle) => assets = true);
            Pump(() => assets);
            Authentication auth = null; bool authDone = false;
            Account.createAuthentication((h, a) => { auth = a; authDone = true; });
            Pump(() => authDone);
            Client.NetworkHandler created = null;
            Account.createAccount(h => created = h, auth.provider, auth.userID, auth.userID, nickname, (short)Language.enUS, Channel);
            Pump(() => created != null);
            Assert.True(created.isSucceed);
            Client.NetworkHandler logged = null; Player player = null;
            Account.login((h, p, id) => { logged = h; player = p; }, auth.provider, auth.userID, auth.userID, Channel, true);
            Pump(() => logged != null);
            return (logged, player);
        }

        [Fact]
        public void AnAccountMadeAsSignUpMakesItLogsInWithAToken()
        {
            var (handle, player) = SignUpAndLogin("tester1");

            Assert.True(handle.isSucceed);
            Assert.Equal("tester1", player.nickname);
            Assert.Equal(player.objectID, Client.userObjectID);
            Assert.False(string.IsNullOrEmpty(Client.accessToken));
        }

        [Fact]
        public void ACallWithAWrongTokenGetsTheInvalidTokenCode()
        {
            SignUpAndLogin("tester2");
            Client.accessToken = "not-the-token";
            Client.NetworkHandler changed = null;
            Account.changeLanguage(h => changed = h, (short)Language.koKR);
            Pump(() => changed != null);

            Assert.True(changed.isFailed);
            Assert.Equal(-3000, changed.code);
        }
    }
}
