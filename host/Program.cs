// The host example: does the engine's part for the game client. It points the engine stand-in at its folders,
// builds the root object as a scene would hold it (Startup with its GamePanels and UICamera), runs the frames
// and closes the root when the program quits.
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using com.quaretra.superstar.app;
using com.quaretra.superstar.app.control;

namespace Host
{
	public static class Program
	{
		/// <summary>Folders under folder: data (documents, prefs, cache), streaming (streaming assets); Resources beside the program.</summary>
		public static GameObject Start(string folder)
		{
			EngineHost.Configure(Path.Combine(folder, "data"), Path.Combine(AppContext.BaseDirectory, "Resources"), Path.Combine(folder, "streaming"));
			var root = EngineHost.Build(typeof(Startup), "Startup", 4);
			// The scene holds the tutorial mask hidden until the lobby shows it (LobbyScene).
			root.GetComponent<Startup>().GamePanelObj.tutorialMask.gameObject.SetActive(false);
			return root;
		}

		/// <summary>Runs frames at about 60 a second until the program quits, maxFrames have run or until() is true;
		/// prints the network state and the scene asked for as they change.</summary>
		public static void Run(int maxFrames, Func<bool> until = null)
		{
			string shown = null;
			for (int frame = 0; frame < maxFrames && !EngineHost.QuitRequested && (until == null || !until()); ++frame)
			{
				EngineHost.Frame();
				string now = string.Format("network {0} (server {1}), scene {2}", NetworkControl.State, NetworkControl.ServerState, SceneControl.SceneId);
				if (now != shown) Console.WriteLine("[host] frame {0}: {1}", frame, shown = now);
				Thread.Sleep(16);
			}
		}

		public static void Stop(GameObject root)
		{
			EngineHost.Quit();
			UnityEngine.Object.DestroyImmediate(root);
		}

		/// <summary>Host [frames] [folder]: the game server is chosen by SUPERSTAR_SERVER_URL.</summary>
		static void Main(string[] args)
		{
			int frames = args.Length > 0 ? int.Parse(args[0]) : int.MaxValue;
			var root = Start(args.Length > 1 ? args[1] : Path.Combine(Directory.GetCurrentDirectory(), "host", "run"));
			Run(frames);
			Stop(root);
		}
	}
}
