using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.storage;
using Xunit;

namespace Game.Tests
{
    public class StorageTests
    {
        [Fact]
        public void StorageOpenedFromJsonFindsRowsByKeyUntilItsTagIsClosed()
        {
            string json = "[{\"code\":1,\"exp\":10,\"accrueExp\":10},{\"code\":2,\"exp\":20,\"accrueExp\":30}]";
            // Rows are keyed by code, and the call returns true once the JSON is parsed and the
            // storage opened.
            Assert.True(AssetControl.OpenStorage<short, LevelData>(json, x => x.code));

            Assert.Equal(2, Storage<short, LevelData>.Count);
            Assert.Equal(30, Storage<short, LevelData>.Find(2).accrueExp);
            Assert.Null(Storage<short, LevelData>.Find(3));
            // Key 1 is both the first row in the JSON and the lowest key.
            Assert.Equal((short)1, Storage<short, LevelData>.First.Value.Key);

            AssetControl.CloseAssetStorages();
            Assert.False(Storage<short, LevelData>.IsOpened);
            // After closing, Find gives null rather than throwing.
            Assert.Null(Storage<short, LevelData>.Find(2));
        }

        [Fact]
        public void FileLocationIsLoadedSavedWithItsVersionAndReadFromTheFileNextTime()
        {
            // A unique temp folder keeps runs from sharing installed files or version files.
            string root = Path.Combine(Path.GetTempPath(), "h8-wwwfile-" + Guid.NewGuid().ToString("N"));
            string source = Path.Combine(root, "server", "msd.bin");
            Directory.CreateDirectory(Path.GetDirectoryName(source));
            File.WriteAllText(source, "rows v3");
            string filePath = Path.Combine(root, "doc", "data", "msd.bin");

            WWWFile.Result called = null;
            WWWFile.Result ret = WWWFile.LoadFrom_File_or_Location(WWWFile.TYPE.Text, filePath, "3",
                WWWFile.Location.CreateNet(new Uri(source).AbsoluteUri), 48u, WWWFile.ORDER.Async, r => called = r);
            Frames(ret);

            Assert.True(ret.Value.IsSucceed, ret.Value.Error + ret.Value.Except);
            // The callback receives the same Result object the call returned.
            Assert.Same(ret, called);
            Assert.Equal("rows v3", ret.Value.Utf8);
            Assert.Equal(1f, ret.Value.Progress);
            Assert.True(WWWFile.FileExists(filePath, "3"));
            // The version "3" is saved beside the file, at the path MakeVersionPath gives.
            Assert.Equal("3", WWWFile.ReadVersion(WWWFile.MakeVersionPath(filePath)));

            // Installed at that version, the file is read without the location.
            File.Delete(source);
            WWWFile.Result again = WWWFile.LoadFrom_File_or_Location(WWWFile.TYPE.Text, filePath, "3",
                WWWFile.Location.CreateNet(new Uri(source).AbsoluteUri), 48u, WWWFile.ORDER.NORMAL, null);
            Frames(again);
            Assert.True(again.Value.IsSucceed);
            Assert.Equal("rows v3", again.Value.Utf8);
            Directory.Delete(root, true);
        }

        // The frames of the running game: the engine's, and SystemControl.Update pumping WWWFile.
        static void Frames(WWWFile.Result ret)
        {
            var watch = Stopwatch.StartNew();
            // The 10-second cap stops a load that never finishes from hanging the test.
            while (!ret.Value.IsDone && watch.Elapsed.TotalSeconds < 10)
            {
                // Both are pumped each pass, as the running game does every frame.
                UnityEngine.EngineHost.Frame();
                WWWFile.Update();
                Thread.Sleep(1);
            }
        }
    }
}
