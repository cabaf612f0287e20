// The host example: does the engine's part for the game client. It points the engine stand-in at its folders,
// builds the root object as a scene would hold it (Startup with its GamePanels and UICamera), builds the root of
// each level the code loads with its view, runs the frames and closes the root when the program quits.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using com.quaretra.superstar.app;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.view.main;

namespace Host
{
	public static class Program
	{
		/// <summary>Folder: data (documents, prefs, cache); Resources and StreamingAssets beside the program.</summary>
		public static void Configure(string folder)
		{
			EngineHost.Configure(Path.Combine(folder, "data"), Path.Combine(AppContext.BaseDirectory, "Resources"), Path.Combine(AppContext.BaseDirectory, "StreamingAssets"));
			EngineHost.LevelLoader = LoadLevel;
		}

		public static GameObject Start(string folder)
		{
			Configure(folder);
			var root = EngineHost.Build(typeof(Startup), "Startup", 4);
			var panels = root.GetComponent<Startup>().GamePanelObj;
			// The scene holds the tutorial mask hidden until the lobby shows it (LobbyScene).
			panels.tutorialMask.gameObject.SetActive(false);
			// The loading indicator's emblem that LoadingIndicator.OnLoadEmblems clones.
			var emblem = Child(panels.Loading.transform, "lic_base");
			emblem.AddComponent<UISpriteColor>();
			emblem.AddComponent<Animation>();
			Child(emblem.transform, "lic_img").AddComponent<UITexture>();
			return root;
		}

		static GameObject Child(Transform parent, string name)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent, false);
			return go;
		}

		/// <summary>
		/// The root of a level as its scene holds it: a SceneControl.SceneName level <X>Scene holds <X>View, a level
		/// named like a component class holds that class, any other (NextScene) nothing.
		/// </summary>
		static void LoadLevel(string name)
		{
			var game = typeof(Startup).Assembly;
			var type = Array.IndexOf(SceneControl.SceneName, name) > 0
				? game.GetType(typeof(TitleView).Namespace + "." + name.Substring(0, name.Length - "Scene".Length) + "View")
				: game.GetTypes().FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
			if (type == null) return;
			var root = EngineHost.Build(type, name, 4);
			var title = root.GetComponent<TitleView>();
			if (title != null)
			{
				title.IntroAnim.gameObject.AddComponent<Animation>();
				title.LinkTextSprite.gameObject.AddComponent<BoxCollider>();
			}
		}

		/// <summary>Runs frames at about 60 a second until the program quits, maxFrames have run or until() is true;
		/// prints the network state, the scene asked for and its state as they change.</summary>
		public static void Run(int maxFrames, Func<bool> until = null)
		{
			string shown = null;
			for (int frame = 0; frame < maxFrames && !EngineHost.QuitRequested && (until == null || !until()); ++frame)
			{
				EngineHost.Frame();
				string now = string.Format("network {0} (server {1}), scene {2} ({3})", NetworkControl.State, NetworkControl.ServerState, SceneControl.SceneId, SceneState());
				if (now != shown) Console.WriteLine("[host] frame {0}: {1}", frame, shown = now);
				Thread.Sleep(16);
			}
		}

		/// <summary>The open scene's state, named by its STATE enum.</summary>
		public static string SceneState()
		{
			var scene = SceneControl.SceneInstance;
			var states = scene?.GetType().GetNestedType("STATE");
			return scene == null ? "loading" : states != null ? Enum.GetName(states, scene.State) ?? scene.State.ToString() : scene.State.ToString();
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
