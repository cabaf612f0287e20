/*
 * Collects warnings, errors, asserts and exceptions reported to Unity's log and appends each one
 * to a text file under UnityPath.DocumentPath, together with a snapshot of app, device and
 * file-cache state. Open subscribes LogCallback to Application.logMessageReceived and does the
 * path setup on its first call; Close unsubscribes. GetDeveloperComment builds each entry in one
 * shared StringBuilder, and at most ErrorLogLimit entries are written per OpenOnetime call.
 * CaptureWWWFileRamUsage separately dumps the file cache contents to the console.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using UnityEngine;

namespace com.quaretra.superstar.app.control
{
	public static class DebugControl
	{
		private const string CLASSNAME = "DebugControl";

		private const int ErrorLogLimitCount = 200;

		private static StringBuilder ErrorLogSB;

		private static string ErrorLogFilePath = string.Empty;

		/// <summary>
		/// Counts down once per entry; at zero GetDeveloperComment returns an empty string and
		/// nothing more is written.
		/// </summary>
		private static int ErrorLogLimit = ErrorLogLimitCount;

		/// <summary>
		/// Zero means the play-time start has not been stamped; it is set once and kept across
		/// later OpenOnetime calls.
		/// </summary>
		private static ulong ErrorLogPlayTime = 0uL;

		private static bool IsFirstOpen = true;

		public static bool IsOpened
		{
			get;
			private set;
		}

		public static void Open()
		{
			// Closing first keeps repeated Open calls from subscribing LogCallback twice.
			DebugControl.Close();
			DebugControl.IsOpened = true;
			if (DebugControl.IsFirstOpen)
			{
				DebugControl.IsFirstOpen = false;
				DebugControl.OpenOnetime();
			}
			else
			{
				Application.logMessageReceived += new Application.LogCallback(DebugControl.LogCallback);
			}
		}

		/// <summary>
		/// Unsubscribes only when IsOpened is true. A later Open after the first one subscribes
		/// again, even though OpenOnetime is skipped.
		/// </summary>
		public static void Close()
		{
			if (DebugControl.IsOpened)
			{
				DebugControl.IsOpened = false;
				Application.logMessageReceived -= new Application.LogCallback(DebugControl.LogCallback);
			}
		}

		/// <summary>
		/// Each call resets the entry budget to 200 and replaces the shared builder.
		/// </summary>
		public static void OpenOnetime()
		{
			DebugControl.ErrorLogLimit = 200;
			DateTime utcNow = DateTime.UtcNow;
			// Month and day are written without zero padding.
			string text = string.Format(".{0}.{1}.{2}", utcNow.Year, utcNow.Month, utcNow.Day);
			DebugControl.ErrorLogFilePath = string.Format("{0}/ss_error{1}.txt", UnityPath.DocumentPath, text);
			DebugControl.ErrorLogSB = new StringBuilder(1024);
			// Only while the play-time stamp is still zero does the path switch to the undated
			// file name, deleting any old file there so the log starts empty; later calls keep the
			// dated path set just above. A failed delete is only logged to the console.
			if (DebugControl.ErrorLogPlayTime == 0)
			{
				DebugControl.ErrorLogPlayTime = SEQ.seq.seq_platform_time_ms();
				try
				{
					string errorLogFilePath;
					DebugControl.ErrorLogFilePath = (errorLogFilePath = string.Format("{0}/ss_error.txt", UnityPath.DocumentPath));
					if (File.Exists(errorLogFilePath))
					{
						File.Delete(errorLogFilePath);
					}
				}
				catch (Exception ex)
				{
					UnityEngine.Debug.Log(ex);
				}
			}
			Application.logMessageReceived += new Application.LogCallback(DebugControl.LogCallback);
		}

		private static void LogCallback(string condition, string stackTrace, LogType type)
		{
			// Messages that arrive outside play mode are ignored.
			if (!Application.isPlaying)
			{
				return;
			}
			// Plain LogType.Log messages are not filed, so the console output of
			// CaptureWWWFileRamUsage never reaches the file.
			if (type == LogType.Exception || type == LogType.Error || type == LogType.Warning || type == LogType.Assert)
			{
				try
				{
					// Any exception while building or appending is swallowed, and that entry is
					// lost.
					string text = DebugControl.GetDeveloperComment(condition, stackTrace, type);
					if (!string.IsNullOrEmpty(text))
					{
						File.AppendAllText(DebugControl.ErrorLogFilePath, text);
					}
				}
				catch (Exception ex)
				{
				}
			}
		}

		/// <summary>
		/// The builder comes from OpenOnetime, which Open runs before its first subscription; it is
		/// cleared on each call, so the returned string must be used before the next one. Each
		/// field sits in its own try, so one failing source leaves the rest of the entry intact.
		/// </summary>
		private static string GetDeveloperComment(string log, string stackTrace, LogType type)
		{
			if (0 >= DebugControl.ErrorLogLimit)
			{
				return string.Empty;
			}
			// The budget is spent before the entry is built, so an entry that later fails to
			// append still counts.
			DebugControl.ErrorLogLimit--;
			DebugControl.ErrorLogSB.Length = 0;
			try
			{
				DebugControl.ErrorLogSB.Append("\r\n----------");
			}
			catch (Exception ex)
			{
			}
			try
			{
				DebugControl.ErrorLogSB.Append("\r\n* state:").Append(type);
			}
			catch (Exception ex2)
			{
			}
			try
			{
				DebugControl.ErrorLogSB.Append("\r\n* log:").Append(log);
			}
			catch (Exception ex3)
			{
			}
			try
			{
				try
				{
					DebugControl.ErrorLogSB.Append("\r\n* callstack:");
				}
				catch (Exception ex4)
				{
				}
				// Lines are numbered by their position in the split, and empty ones are skipped
				// without renumbering: "a\n\nb\n" gives [0] a and [2] b.
				string[] array = stackTrace.Split(new char[]
				{
					'\n'
				});
				for (int i = 0; i < array.Length; i++)
				{
					if (!string.IsNullOrEmpty(array[i]))
					{
						try
						{
							DebugControl.ErrorLogSB.Append("\r\n    [").Append(i).Append("] ").Append(array[i]);
						}
						catch (Exception ex5)
						{
						}
					}
				}
			}
			catch (Exception ex6)
			{
			}
			try
			{
				DebugControl.ErrorLogSB.Append("\r\n* date(utc):").Append(DateTime.UtcNow);
			}
			catch (Exception ex7)
			{
			}
			try
			{
				DebugControl.ErrorLogSB.Append("\r\n* version:").Append(VersionControl.VersionStringDevelopment).Append(", os:").Append(Application.platform).Append(", device:").Append(SystemInfo.deviceModel).Append(", type:").Append(SystemInfo.deviceType).Append(", name:").Append(SystemInfo.deviceName);
			}
			catch (Exception ex8)
			{
			}
			try
			{
				DebugControl.ErrorLogSB.Append("\r\n* asset:").Append(VersionControl.VersionClientApi).Append(", i:").Append(AssetControl.InstalledAssetVersion);
			}
			catch (Exception ex9)
			{
			}
			try
			{
				DebugControl.ErrorLogSB.Append("\r\n* scene:").Append(SceneControl.SceneId);
			}
			catch (Exception ex10)
			{
			}
			try
			{
				string @string = PlayerPrefs.GetString("User_Id", string.Empty);
				try
				{
					DebugControl.ErrorLogSB.Append("\r\n* user:").Append((!string.IsNullOrEmpty(@string)) ? @string : "null");
				}
				catch (Exception ex11)
				{
				}
			}
			catch (Exception ex12)
			{
			}
			try
			{
				// Elapsed milliseconds since the stamp are multiplied by 0.001: 1500 ms prints as
				// 1.5 sec.
				DebugControl.ErrorLogSB.Append("\r\n* playtime:").Append((float)(SEQ.seq.seq_platform_time_ms() - DebugControl.ErrorLogPlayTime) * 0.001f).Append(" sec");
			}
			catch (Exception ex13)
			{
			}
			try
			{
				DebugControl.ErrorLogSB.Append("\r\n* restart:").Append(Restart.Generation);
			}
			catch (Exception ex14)
			{
			}
			try
			{
				if (WWWFile.RamCacheMap != null)
				{
					try
					{
						// WeightCurrent is divided by 1024 twice and labelled MB; a null cache
						// still prints a zero line, so every entry has the same fields.
						DebugControl.ErrorLogSB.Append("\r\n* wwwfile.ramcache size:").Append(WWWFile.RamCacheMap.WeightCurrent / 1024f / 1024f).Append(" MB, count:").Append(WWWFile.RamCacheMap.Count).Append(", commited:").Append(WWWFile.RamCacheMap.CommitCount);
					}
					catch (Exception ex15)
					{
					}
				}
				else
				{
					try
					{
						DebugControl.ErrorLogSB.Append("\r\n* wwwfile.ramcache size:0 MB, count:0, commited:0");
					}
					catch (Exception ex16)
					{
					}
				}
			}
			catch (Exception ex17)
			{
			}
			try
			{
				if (WWWFile.LoadList != null)
				{
					for (int j = 0; j < WWWFile.LoadList.Length; j++)
					{
						try
						{
							DebugControl.ErrorLogSB.Append("\r\n* wwwfile.worker[").Append(j).Append("]:");
							if (WWWFile.LoadList[j] != null)
							{
								WWWFile.LoadWorker loadWorker = WWWFile.LoadList[j];
								DebugControl.ErrorLogSB.Append(loadWorker.state).Append(", count:");
								if (loadWorker.list != null)
								{
									DebugControl.ErrorLogSB.Append(loadWorker.list.Count);
								}
								else
								{
									DebugControl.ErrorLogSB.Append('0');
								}
							}
							else
							{
								DebugControl.ErrorLogSB.Append("null");
							}
						}
						catch (Exception ex18)
						{
						}
					}
				}
				if (WWWFile.SoloList != null)
				{
					try
					{
						DebugControl.ErrorLogSB.Append("\r\n* wwwfile.worker(solo):").Append(WWWFile.SoloList.Count);
					}
					catch (Exception ex19)
					{
					}
				}
			}
			catch (Exception ex20)
			{
			}
			try
			{
				DebugControl.ErrorLogSB.Append("\r\n");
			}
			catch (Exception ex21)
			{
			}
			return DebugControl.ErrorLogSB.ToString();
		}

		/// <summary>
		/// Lists the cache's count and weight against its capacities, then every foreground entry
		/// tagged c and every background entry tagged u, each with its reference count and key; one
		/// running counter numbers both groups, so background indices continue after the foreground
		/// ones.
		/// </summary>
		public static void CaptureWWWFileRamUsage()
		{
			StringBuilder stringBuilder = new StringBuilder(1024);
			int num = 0;
			PoolDictionary<string, WWWFile.Data> ramCacheMap = WWWFile.RamCacheMap;
			if (ramCacheMap != null)
			{
				stringBuilder.Append("count:").Append(ramCacheMap.Count).Append("/").Append(ramCacheMap.Capacity).Append(", weight:").Append(ramCacheMap.WeightCurrent / 1024f / 1024f).Append('/').Append(ramCacheMap.WeightCapacity / 1024f / 1024f).Append(" MB\n");
				if (ramCacheMap.Foreground != null)
				{
					foreach (System.Collections.Generic.KeyValuePair<string, PoolDictionary<string, WWWFile.Data>.RefData> keyValuePair in ramCacheMap.Foreground)
					{
						PoolDictionary<string, WWWFile.Data>.RefData value = keyValuePair.Value;
						stringBuilder.Append("c[").Append(num++).Append(", r:").Append(value.RefCount).Append("]:").Append(value.Key).Append("\n");
					}
				}
				if (ramCacheMap.Background != null)
				{
					foreach (PoolDictionary<string, WWWFile.Data>.RefData refData in ramCacheMap.Background)
					{
						stringBuilder.Append("u[").Append(num++).Append(", r:").Append(refData.RefCount).Append("]:").Append(refData.Key).Append("\n");
					}
				}
			}
			UnityEngine.Debug.Log(stringBuilder.ToString());
		}
	}
}
