using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The client keeps its state in statics (Client, the controls, the engine stand-in), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    static class TestFolder
    {
        // One folder for the whole run, set before any test: the client reads the engine's paths once into statics
        // (AssetControl), so every test sees the folders the program is started with.
        public static readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "superstar-test-" + Guid.NewGuid().ToString("N"));

        [ModuleInitializer]
        internal static void Configure() { Host.Program.Configure(Path); }
    }
}
