/*
 * Fetches remote text and version strings and stores them as local files, each job running as a
 * coroutine queued on CoroutineTaskManager through a public wrapper. Download polls a WWW request
 * once per frame; Write replaces a file by writing a ".bak" side file and moving it over the
 * target; CheckVersion compares the remote version text with the local version file; Update chains
 * a content download, an optional version download and two writes. CheckVersion and Update step
 * the other coroutines inline, so each job runs as a single coroutine. A cancelled signal ends any
 * job silently, with no callback.
 */
using com.quaretra.superstar.app.util;
using System;
using System.Collections;
using System.IO;

namespace com.quaretra.superstar.app.control
{
	public static class CustomAssetControl
	{
		public enum UPDATE_RESULT
		{
			Ok,
			Except
		}

		public enum DOWNLOAD_RESULT
		{
			Ok,
			Except
		}

		public enum CHECK_VERSION_RESULT
		{
			Saved,
			New,
			Except
		}

		public enum WRITE_RESULT
		{
			Ok,
			Except
		}

		/// <summary>
		/// Returns at once; the callback fires on a later frame, or never if the signal is
		/// cancelled first.
		/// </summary>
		public static void Download(CancellableSignal signal, string url, Action<DOWNLOAD_RESULT, string> callback)
		{
			CoroutineTaskManager.AddTask(CustomAssetControl.OnDownload(signal, url, callback));
		}

		private static IEnumerator OnDownload(CancellableSignal signal, string url, Action<DOWNLOAD_RESULT, string> callback)
		{
			if (CancellableSignal.IsCanceled(signal))
			{
				yield break;
			}
			UnityEngine.WWW www = null;
			try
			{
				www = new UnityEngine.WWW(url);
			}
			catch (Exception e)
			{
				if (callback != null)
				{
					callback(DOWNLOAD_RESULT.Except, string.Format("URL:{0}, EXCEPT:{1}", url, e));
				}
				yield break;
			}
			// Yields 0 so the loop resumes next frame; cancellation is checked after each wait,
			// and a cancelled request ends without any callback.
			while (!www.isDone)
			{
				yield return 0;
				if (CancellableSignal.IsCanceled(signal))
				{
					yield break;
				}
			}
			if (!string.IsNullOrEmpty(www.error))
			{
				if (callback != null)
				{
					callback(DOWNLOAD_RESULT.Except, string.Format("URL:{0}, ERROR:{1}", url, www.error));
				}
			}
			else
			{
				string data = www.text;
				if (callback != null)
				{
					callback(DOWNLOAD_RESULT.Ok, data);
				}
			}
		}

		/// <summary>
		/// Returns false with rawText null when the file is missing, false with the exception text
		/// in rawText when the read throws, and true with the contents otherwise.
		/// </summary>
		public static bool TryReadFile(string filePath, out string rawText)
		{
			rawText = null;
			if (!File.Exists(filePath))
			{
				return false;
			}
			try
			{
				rawText = File.ReadAllText(filePath);
			}
			catch (Exception ex)
			{
				rawText = ex.ToString();
				return false;
			}
			return true;
		}

		public static void Write(CancellableSignal signal, string filePath, string rawText, Action<WRITE_RESULT, string> callback)
		{
			CoroutineTaskManager.AddTask(CustomAssetControl.OnWrite(signal, filePath, rawText, callback));
		}

		/// <summary>
		/// Each step that changes the disk is followed by a one-frame yield and a cancellation
		/// check; each failure reports Except with a tag naming the step, and success reports Ok
		/// with a null message.
		/// </summary>
		private static IEnumerator OnWrite(CancellableSignal signal, string filePath, string rawText, Action<WRITE_RESULT, string> callback)
		{
			if (CancellableSignal.IsCanceled(signal))
			{
				yield break;
			}
			string directoryPath = Path.GetDirectoryName(filePath);
			if (!Directory.Exists(directoryPath))
			{
				try
				{
					Directory.CreateDirectory(directoryPath);
				}
				catch (Exception e)
				{
					if (callback != null)
					{
						callback(WRITE_RESULT.Except, string.Format("CREATE_DIRECTORY_FAILED:FILE:{0}, DIRECTORY:{1}, EXCEPT:{2}", filePath, directoryPath, e));
					}
					yield break;
				}
				yield return 0;
				if (CancellableSignal.IsCanceled(signal))
				{
					yield break;
				}
			}
			// For "data/list.json" the side file is "data/list.json.bak"; a leftover one from an
			// earlier run is removed first.
			string backPath = filePath + ".bak";
			if (File.Exists(backPath))
			{
				try
				{
					File.Delete(backPath);
				}
				catch (Exception e2)
				{
					if (callback != null)
					{
						callback(WRITE_RESULT.Except, string.Format("REMOVE_BACK_FAILED:FILE:{0}, BACK:{1}, EXCEPT:{2}", filePath, backPath, e2));
					}
					yield break;
				}
				yield return 0;
				if (CancellableSignal.IsCanceled(signal))
				{
					yield break;
				}
			}
			// The full text goes into the side file first, so the target is deleted only after the
			// new content is on disk; a job stopped after that delete can leave the target
			// missing, with the content still in the ".bak" file.
			try
			{
				File.WriteAllText(backPath, rawText);
			}
			catch (Exception e3)
			{
				if (callback != null)
				{
					callback(WRITE_RESULT.Except, string.Format("WRITE_BACK_FAILED:FILE:{0}, BACK:{1}, EXCEPT:{2}", filePath, backPath, e3));
				}
				yield break;
			}
			yield return 0;
			if (CancellableSignal.IsCanceled(signal))
			{
				yield break;
			}
			if (File.Exists(filePath))
			{
				try
				{
					File.Delete(filePath);
				}
				catch (Exception e4)
				{
					if (callback != null)
					{
						callback(WRITE_RESULT.Except, string.Format("REMOVE_OLD_FILE_FAILED:FILE:{0}, BACK:{1}, EXCEPT:{2}", filePath, backPath, e4));
					}
					yield break;
				}
				yield return 0;
				if (CancellableSignal.IsCanceled(signal))
				{
					yield break;
				}
			}
			try
			{
				File.Move(backPath, filePath);
			}
			catch (Exception e5)
			{
				if (callback != null)
				{
					callback(WRITE_RESULT.Except, string.Format("MOVE_BACK_TO_FILE_FAILED:FILE:{0}, BACK:{1}, EXCEPT:{2}", filePath, backPath, e5));
				}
				yield break;
			}
			yield return 0;
			if (CancellableSignal.IsCanceled(signal))
			{
				yield break;
			}
			if (callback != null)
			{
				callback(WRITE_RESULT.Ok, null);
			}
		}

		public static void CheckVersion(CancellableSignal signal, string url, string filePath, Action<CHECK_VERSION_RESULT, string> callback)
		{
			CoroutineTaskManager.AddTask(CustomAssetControl.OnCheckVersion(signal, url, filePath, callback));
		}

		/// <summary>
		/// The remote version text comes from the path WWWFile.MakeVersionPath builds from url, and
		/// the local one from the path it builds from filePath.
		/// </summary>
		private static IEnumerator OnCheckVersion(CancellableSignal signal, string url, string filePath, Action<CHECK_VERSION_RESULT, string> callback)
		{
			if (CancellableSignal.IsCanceled(signal))
			{
				yield break;
			}
			bool readSucceed = false;
			string readData = null;
			// OnDownload is stepped here instead of being queued, so its frames pass through this
			// coroutine and its callback only fills these locals.
			IEnumerator itr = OnDownload(signal, WWWFile.MakeVersionPath(url), delegate(DOWNLOAD_RESULT readRet, string v)
			{
				readSucceed = (DOWNLOAD_RESULT.Ok == readRet);
				readData = v;
			});
			while (itr.MoveNext())
			{
				yield return itr.Current;
				if (CancellableSignal.IsCanceled(signal))
				{
					yield break;
				}
			}
			// A cancelled OnDownload ends its loop without calling back; without this check the
			// job would report Except with a null message.
			if (CancellableSignal.IsCanceled(signal))
			{
				yield break;
			}
			if (!readSucceed)
			{
				if (callback != null)
				{
					callback(CHECK_VERSION_RESULT.Except, readData);
				}
			}
			else
			{
				string newVersion = readData;
				CHECK_VERSION_RESULT ret = CHECK_VERSION_RESULT.New;
				string currentVersion;
				// Saved needs all three: a readable local version file, exact string equality with
				// the downloaded text (so a trailing newline on only one side gives New), and the
				// content file still present. Any other case gives New.
				if (CustomAssetControl.TryReadFile(WWWFile.MakeVersionPath(filePath), out currentVersion) && newVersion == currentVersion && File.Exists(filePath))
				{
					ret = CHECK_VERSION_RESULT.Saved;
				}
				if (callback != null)
				{
					callback(ret, newVersion);
				}
			}
		}

		public static void Update(CancellableSignal signal, string url, string filePath, string newVersion, Action<UPDATE_RESULT, string> callback)
		{
			CoroutineTaskManager.AddTask(CustomAssetControl.OnUpdate(signal, url, filePath, newVersion, callback));
		}

		/// <summary>
		/// A failure at any stage reports Except with that stage's message; Ok carries the
		/// downloaded content, so the caller has it without reading the file back.
		/// </summary>
		private static IEnumerator OnUpdate(CancellableSignal signal, string url, string filePath, string newVersion, Action<UPDATE_RESULT, string> callback)
		{
			if (CancellableSignal.IsCanceled(signal))
			{
				yield break;
			}
			bool readSucceed = false;
			string readData = null;
			IEnumerator itr = OnDownload(signal, url, delegate(DOWNLOAD_RESULT readRet, string d)
			{
				readSucceed = (DOWNLOAD_RESULT.Ok == readRet);
				readData = d;
			});
			while (itr.MoveNext())
			{
				yield return itr.Current;
				if (CancellableSignal.IsCanceled(signal))
				{
					yield break;
				}
			}
			if (CancellableSignal.IsCanceled(signal))
			{
				yield break;
			}
			if (!readSucceed)
			{
				if (callback != null)
				{
					callback(UPDATE_RESULT.Except, readData);
				}
			}
			else
			{
				string rawText = readData;
				// A null newVersion means the version text is fetched here from the same version
				// path CheckVersion uses; a non-null one is written as given.
				if (newVersion == null)
				{
					itr = OnDownload(signal, WWWFile.MakeVersionPath(url), delegate(DOWNLOAD_RESULT readRet, string v)
					{
						readSucceed = (DOWNLOAD_RESULT.Ok == readRet);
						readData = v;
					});
					while (itr.MoveNext())
					{
						yield return itr.Current;
						if (CancellableSignal.IsCanceled(signal))
						{
							yield break;
						}
					}
					if (CancellableSignal.IsCanceled(signal))
					{
						yield break;
					}
					if (!readSucceed)
					{
						if (callback != null)
						{
							callback(UPDATE_RESULT.Except, readData);
						}
						yield break;
					}
					newVersion = readData;
				}
				// The content is written before the version file, so a version file holding this
				// run's newVersion means its content write succeeded, and only then can
				// CheckVersion report Saved.
				bool writeSucceed = false;
				string err = null;
				itr = OnWrite(signal, filePath, rawText, delegate(WRITE_RESULT writeRet, string err_)
				{
					writeSucceed = (WRITE_RESULT.Ok == writeRet);
					err = err_;
				});
				while (itr.MoveNext())
				{
					yield return itr.Current;
					if (CancellableSignal.IsCanceled(signal))
					{
						yield break;
					}
				}
				if (CancellableSignal.IsCanceled(signal))
				{
					yield break;
				}
				if (!writeSucceed)
				{
					if (callback != null)
					{
						callback(UPDATE_RESULT.Except, err);
					}
				}
				else
				{
					itr = OnWrite(signal, WWWFile.MakeVersionPath(filePath), newVersion, delegate(WRITE_RESULT writeRet, string err_)
					{
						writeSucceed = (WRITE_RESULT.Ok == writeRet);
						err = err_;
					});
					while (itr.MoveNext())
					{
						yield return itr.Current;
						if (CancellableSignal.IsCanceled(signal))
						{
							yield break;
						}
					}
					if (CancellableSignal.IsCanceled(signal))
					{
						yield break;
					}
					if (!writeSucceed)
					{
						if (callback != null)
						{
							callback(UPDATE_RESULT.Except, err);
						}
					}
					else if (callback != null)
					{
						callback(UPDATE_RESULT.Ok, rawText);
					}
				}
			}
		}
	}
}
