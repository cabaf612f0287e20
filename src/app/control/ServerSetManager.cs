using System;
using System.Collections.Generic;

namespace com.quaretra.superstar.app.control
{
	/// <summary>
	/// Server chooser of the selectable-server builds. The server named by the environment variable
	/// SUPERSTAR_SERVER_URL (a full base URL, set by the start command and the tests) is chosen at
	/// once; without it the first server set added is taken.
	/// </summary>
	public static class ServerSetManager
	{
		public const string SERVER_URL_VARIABLE = "SUPERSTAR_SERVER_URL";

		static readonly List<KeyValuePair<string, string>> ServerSets = new List<KeyValuePair<string, string>>();

		public static string serverName { get; private set; }
		public static string serverURL { get; private set; }

		public static void AddServerSet(string name, string url)
		{
			ServerSets.Add(new KeyValuePair<string, string>(name, url));
		}

		/// <summary>
		/// Chooses the server and calls back. A URL from the setting is named "local", a name
		/// NetworkControl.SetupRedirection does not list, so the redirected server type stays as it is.
		/// </summary>
		public static void OpenGUI(Action callback)
		{
			string url = Environment.GetEnvironmentVariable(SERVER_URL_VARIABLE);
			if (!string.IsNullOrEmpty(url))
			{
				serverName = "local";
				serverURL = url;
			}
			else if (0 < ServerSets.Count)
			{
				serverName = ServerSets[0].Key;
				serverURL = ServerSets[0].Value;
			}
			if (null != callback) callback();
		}
	}
}
