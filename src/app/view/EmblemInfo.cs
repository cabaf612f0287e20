/*
 * Holds one emblem record (id, code, sort index, image URL) and the static routines that fill the
 * shared OrderList. BuildEmblemsRuntime queues a coroutine that reads the CSV from the install
 * path if that file exists, and otherwise from the built-in location. It keeps the valid rows
 * after three header lines, sorts them by index, loads their images through
 * LoadingIndicator.OnLoadEmblems and then sets IsLoaded. UpdateNewEmblems rewrites the CSV and its
 * version file when needed, replaces OrderList, loads the images and calls back. The written
 * header lines are the ones stored by the last build.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ReadWriteCsv;
using UnityEngine;
using com.quaretra.superstar.app.control;

namespace com.quaretra.superstar.app.view {
public class EmblemInfo
{
	private static string[] CsvHeader = new string[3];
	public static string PATH_INSTALL_FOLDER { get; set; }
	public static string PATH_INSTALL_CSV { get; set; }

	/// <summary>
	/// Lazily built cache for DownloadPath.
	/// </summary>
	WWWFile.DownloadPath DownloadPath_;
	
	private string id { get; set; }
	public short code { get; set; }
	public int index { get; set; }
	public string emblemImageUrl { get; set; }
	public string imagePath { get; private set; }
	public string imageVersionPath { get; private set; }

	public WWWFile.DownloadPath DownloadPath {
		get
		{
			// Built on first access and reused afterwards, so later changes to emblemImageUrl do
			// not reach it.
			if(null == DownloadPath_)
			{
				DownloadPath_ = new WWWFile.DownloadPath(emblemImageUrl, imagePath, UriQuery.ParseSimple(emblemImageUrl), false);
			}
			return DownloadPath_;
		}
	}
	/// <summary>
	/// -1 marks a missing code or index, so a row with code -1 is dropped even if it has an id and
	/// a URL.
	/// </summary>
	public bool isValid { get { return !string.IsNullOrEmpty(id)
												&& -1 != code
												&& -1 != index
												&& !string.IsNullOrEmpty(emblemImageUrl);
											}}
	
	public EmblemInfo(string id, short code, int index, string emblemImageUrl)
	{
		{
			this.id = id;
			this.code = code;
			this.index = index;
			this.emblemImageUrl = emblemImageUrl;
			if(isValid)
			{
				// Paths are set only for valid records. Append adds no separator: with folder
				// "emblems/" and code 12 the path is "emblems/12.i.bytes".
				imagePath = new StringBuilder().Append(PATH_INSTALL_FOLDER).Append(this.code).Append(".i.bytes").ToString();
				imageVersionPath = WWWFile.MakeVersionPath(imagePath);
			}
		}
	}
		public static List<EmblemInfo> OrderList;
		public static bool IsLoaded { get; set; }

	public static void BuildEmblemsRuntime(CancellableSignal signal) {
		// Cleared before queuing, and it stays false if the run is cancelled.
		EmblemInfo.IsLoaded = false;
		CoroutineTaskManager.AddTask(OnBuildEmblemsRuntime(signal));
	}

	static IEnumerator OnBuildEmblemsRuntime(CancellableSignal signal) {
		string csvPath = PATH_INSTALL_CSV;
		try {
			var dirName = Path.GetDirectoryName(csvPath);
			if(false == Directory.Exists(dirName)) {
				Directory.CreateDirectory(dirName);
			}
		} catch (System.Exception e) {
			// A failure to create the directory is only logged, and loading continues.
			Debug.LogWarning(e);
		}

		byte[] csvBytes = null;
		WWWFile.Result wait;
		var callback = new WWWFile.OnResultCallback(ret =>
		{
			if( ret.Value.IsSucceed )
			{
				csvBytes = ret.Value.Bytes;
			}
			else
			{
				Debug.LogWarning("BUILTIN_EMBLEM_LOAD_FAILED:"+ret.Value.Error+", EXCEPT:"+ret.Value.Except);
			}
			
			
		});
		// An installed copy takes precedence over the built-in file.
		if(File.Exists(csvPath))
		{
			wait = WWWFile.LoadFrom_File(WWWFile.TYPE.BINARY, csvPath, null, 0, WWWFile.ORDER.NORMAL, callback);
		}
		else
		{
			wait = WWWFile.LoadFrom_Location(WWWFile.TYPE.BINARY, WWWFile.Location.CreateBuiltIn(csvPath.ToBuiltInUrl()), 0, WWWFile.ORDER.NORMAL, callback);
		}
		
		// Polls once per frame and checks for cancellation after each yield.
		while(false == wait.Value.IsDone)
		{
			yield return 0;

			if(CancellableSignal.IsCanceled(signal))
			{
				yield break;
			}
		}

		yield return 0;

		if(CancellableSignal.IsCanceled(signal))
		{
			yield break;
		}

		var emblemInfos = new LinkedList<EmblemInfo>();

		// csvBytes stays null when the load failed; parsing is then skipped and the list stays empty.
		if(null != csvBytes) using( var reader = new CsvFileReader(csvBytes.ToStream()) )
		{
			// The three header lines are kept for UpdateNewEmblems to write back and are not
			// parsed as emblems.
			CsvHeader[0] = reader.ReadLine();
			CsvHeader[1] = reader.ReadLine();
			CsvHeader[2] = reader.ReadLine();
			
			var row = new CsvRow();
			while(reader.ReadRow(row))
			{
				var n = 0;
				// Columns are id, code, index and URL; a non-numeric code or index makes
				// short.Parse throw.
				var emblemInfo = new EmblemInfo(row[n++], short.Parse(row[n++]), short.Parse(row[n++]), row[n++]);
				if(emblemInfo.isValid)
				{
					emblemInfos.AddLast(emblemInfo);
				}
			}
		}

		yield return 0;

		if(CancellableSignal.IsCanceled(signal))
		{
			yield break;
		}
		
		// reorder
		if(null == OrderList) OrderList = new List<EmblemInfo>(emblemInfos.Count);
		else OrderList.Clear();
		
		// An existing OrderList is cleared and refilled rather than replaced.
		foreach(var ei in emblemInfos)
		{
			OrderList.Add(ei);
		}
		// Sorts ascending by index, so indices 3, 1, 2 become 1, 2, 3; List.Sort is unstable, so
		// equal indices may come out in any order.
		OrderList.Sort(delegate(EmblemInfo l, EmblemInfo r)
		{
			if (l.index < r.index) return -1;
			if (l.index > r.index) return 1;

			return 0;
		});

		yield return 0;

		if(CancellableSignal.IsCanceled(signal))
		{
			yield break;
		}

		var loadImageCoroutine = LoadingIndicator.OnLoadEmblems(signal, OrderList);
		// The nested enumerator is stepped by hand so that cancellation is checked between its
		// steps.
		while(loadImageCoroutine.MoveNext())
		{
			yield return loadImageCoroutine.Current;
			
			if(CancellableSignal.IsCanceled(signal))
			{
				yield break;
			}
		}
		
		if(CancellableSignal.IsCanceled(signal))
		{
			yield break;
		}

		EmblemInfo.IsLoaded = true;
	}

	public static void UpdateNewEmblems(CancellableSignal signal, string csvVer, List<EmblemInfo> newEmblems, Action callback) {
		CoroutineTaskManager.AddTask(OnUpdateNewEmblems(signal, csvVer, newEmblems, callback));
	}
	
	static IEnumerator OnUpdateNewEmblems(CancellableSignal signal, string csvVer, List<EmblemInfo> newEmblems, Action callback) {
		string csvPath = PATH_INSTALL_CSV;
		
		// The CSV is rewritten only when WWWFile.FileExists reports no file for this path and
		// version.
		if(false == WWWFile.FileExists(csvPath, csvVer, null))
		{
			try {
				var dirName = Path.GetDirectoryName(csvPath);
				if(false == Directory.Exists(dirName)) {
					Directory.CreateDirectory(dirName);
				}
			} catch (System.Exception e) {
				Debug.LogWarning(e);
				// Without the directory the whole update is abandoned and the callback is never
				// called.
				yield break;
			}


			try {
				// Any old file is deleted before the new one is written.
				if(File.Exists(csvPath)) File.Delete(csvPath);
				
				using (var writer = new CsvFileWriter(csvPath)) {
					writer.WriteLine(CsvHeader[0]);
					writer.WriteLine(CsvHeader[1]);
					writer.WriteLine(CsvHeader[2]);

					for(var i = 0; i < newEmblems.Count; ++i){
						var ei = newEmblems[i];
						var row = new CsvRow();
						row.Add(ei.id);
						row.Add(ei.code.ToString());
						row.Add(ei.index.ToString());
						row.Add(ei.emblemImageUrl);
						writer.WriteRow(row);
					}

					writer.Flush();
				}
			} catch (System.Exception e) {
				Debug.LogWarning(e);
				yield break;
			}

			yield return 0;

			if(CancellableSignal.IsCanceled(signal))
			{
				yield break;
			}

			try {
				// The version file is written after the CSV; a failure here is only logged.
				File.WriteAllText(WWWFile.MakeVersionPath(csvPath), csvVer);
			} catch (System.Exception e) {
				Debug.LogWarning(e);
			}
		}

		yield return 0;

		if(CancellableSignal.IsCanceled(signal)) {
			yield break;
		}
		
		// reorder
		OrderList = new List<EmblemInfo>(newEmblems);
		// Unlike the build, this path replaces OrderList with a new list copied from newEmblems.
		OrderList.Sort(delegate(EmblemInfo l, EmblemInfo r)
		{
			if (l.index < r.index) return -1;
			if (l.index > r.index) return 1;

			return 0;
		});

		yield return 0;

		if(CancellableSignal.IsCanceled(signal)) {
			yield break;
		}

		var loadImageCoroutine = LoadingIndicator.OnLoadEmblems(signal, OrderList);
		while(loadImageCoroutine.MoveNext())
		{
			yield return loadImageCoroutine.Current;
			
			if(CancellableSignal.IsCanceled(signal))
			{
				yield break;
			}
		}
		
		if(CancellableSignal.IsCanceled(signal))
		{
			yield break;
		}

		// Reached only when nothing was cancelled and no write step failed.
		if(null != callback)
		{
			callback();
		}
	}
}
}
