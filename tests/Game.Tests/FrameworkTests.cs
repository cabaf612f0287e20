using System;
using System.Collections.Generic;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.client;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Rules of first-commit code that rest on the framework helpers.</summary>
    public class FrameworkTests
    {
        [Fact]
        public void ConfigColourIsReadAsPackedRgbaHex()
        {
            // ConfigControl: an integer is a packed colour, a string is parsed as hex such as "FF0000FF".
            Storage<short, GameConfigData>.Open(new[]
            {
                new GameConfigData { code = (short)GameConfig.INIT_HEADPHONE, stringValue = "FF000080" },
                new GameConfigData { code = (short)GameConfig.INIT_DIAMOND, integerValue = 0x00FF00FF },
            }, v => v.code, "FrameworkTests");
            // The storage is static, so it is closed even when an assert fails, keeping its rows
            // from leaking into other tests.
            try
            {
                // The default Color32(1,2,3,4) would only come back if the row were missing.
                Color32 fromText = ConfigControl.GetSafe(new Color32(1, 2, 3, 4), GameConfig.INIT_HEADPHONE);
                Color32 fromInt = ConfigControl.GetSafe(new Color32(1, 2, 3, 4), GameConfig.INIT_DIAMOND);
                // "FF000080" reads as RR GG BB AA: FF is 255, 00 is 0, 00 is 0, 80 is 128.
                Assert.Equal((255, 0, 0, 128), (fromText.r, fromText.g, fromText.b, fromText.a));
                // 0x00FF00FF packs the bytes from high to low as r, g, b, a: 00, FF, 00, FF gives
                // (0,255,0,255).
                Assert.Equal((0, 255, 0, 255), (fromInt.r, fromInt.g, fromInt.b, fromInt.a));
            }
            finally { Storage<short, GameConfigData>.Close(); }
        }

        [Fact]
        public void CancelledSignalStopsAsyncEncryptionWithoutResult()
        {
            bool called = false;
            // A signal that reports true is cancelled from the start. The result stays null,
            // progress still ends at 1, and the callback is skipped.
            var cancelled = CipherSimple.encryptAsync(new CancellableSignal(() => true), "secret", (r, e) => called = true);
            // Join waits for the worker thread, so the asserts see its final state.
            cancelled.Thread.Join();
            Assert.Null(cancelled.Result);
            Assert.Equal(1f, cancelled.Progress);
            Assert.False(called);

            var live = CipherSimple.encryptAsync(new CancellableSignal(), "secret");
            live.Thread.Join();
            Assert.Equal("secret", CipherSimple.decrypt(live.Result));
        }

        [Fact]
        public void SubscriptionEndsOneMinuteBeforeTheServerExpiry()
        {
            // Server times are milliseconds since 1970-01-01; UserSubscribe counts expiry a minute early.
            long expiredAt = new DateTimeOffset(2024, 1, 2, 0, 0, 0, TimeSpan.Zero).ToUnixTimeMilliseconds();
            // activedAt is one day, 86,400,000 ms, before expiry.
            var sub = new UserSubscribe(new Subscribe { type = SubscribeType.SUPER, activedAt = expiredAt - 86400000L, expiredAt = expiredAt });
            var list = new List<UserSubscribe> { sub };
            // The expected times are the UTC clock times, so the conversion applies no local
            // offset.
            Assert.Equal(new DateTime(2024, 1, 1, 0, 0, 0), sub.ActivedTime);
            // 2024-01-02 00:00 minus one minute gives 23:59:00.
            Assert.Equal(new DateTime(2024, 1, 1, 23, 59, 0), sub.ExpiredTime);
            Assert.Same(sub, UserSubscribe.FindSubscribe(list, SubscribeType.SUPER, new DateTime(2024, 1, 1, 23, 58, 59)));
            // At exactly ExpiredTime the subscription counts as ended; one second earlier it is
            // still found.
            Assert.Null(UserSubscribe.FindSubscribe(list, SubscribeType.SUPER, new DateTime(2024, 1, 1, 23, 59, 0)));
            // A failed lookup also removes the expired entry from the list.
            Assert.Empty(list);
        }
    }
}
