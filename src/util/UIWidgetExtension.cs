using System;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>NGUI widget helpers: laying two widgets out side by side, loading textures into UITextures.</summary>
public static class UIWidgetExtension
{
	/// <summary>Local x positions for two widgets placed side by side.</summary>
	public struct CenterPositionAB
	{
		public float posA;
		public float posB;
	}

	// Places a on the left and b on the right, space apart, the pair centred on x = 0. Each position is where
	// the widget's pivot must go, e.g. a pivoted Right gets the x of its right edge.
	public static CenterPositionAB CalculateCenterLeftRight(this UIWidget a, UIWidget b, float space = 0f)
	{
		float widthA = Width(a), widthB = Width(b);
		float left = -(widthA + space + widthB) * 0.5f;
		CenterPositionAB ret;
		ret.posA = left + widthA * PivotX(a.pivot);
		ret.posB = left + widthA + space + widthB * PivotX(b.pivot);
		return ret;
	}

	// Shown width: a label's text size times its scale; other widgets are as wide as their scale.
	static float Width(UIWidget w)
	{
		var label = w as UILabel;
		return (null != label ? label.relativeSize.x : 1f) * w.cachedTransform.localScale.x;
	}

	static float PivotX(UIWidget.Pivot pivot)
	{
		switch (pivot)
		{
			case UIWidget.Pivot.TopLeft: case UIWidget.Pivot.Left: case UIWidget.Pivot.BottomLeft: return 0f;
			case UIWidget.Pivot.TopRight: case UIWidget.Pivot.Right: case UIWidget.Pivot.BottomRight: return 1f;
			default: return 0.5f;
		}
	}

	/// <summary>What a UITexture is loading or showing from a load.</summary>
	sealed class Loaded
	{
		public int generation;
		public WWWFile.Result result;
		public bool destroyTexture;
	}

	static readonly ConditionalWeakTable<UITexture, Loaded> loads = new ConditionalWeakTable<UITexture, Loaded>();

	// Loads the image of path into the widget. The widget stays disabled until the image is there (a failed
	// load shows path's DefaultTexture, if any); onReady gets whether the image loaded. isCache loads through
	// (and shares) the RAM cache; otherwise the texture is the widget's own and is destroyed when replaced,
	// unless isMarkingDontDestroyTexure. Returns the load, or null when path has no download path
	// (DefaultTexture is then shown at once).
	public static WWWFile.Result SetTexture(this UITexture tex, TexturePath path, bool isCache = true, bool isMarkingDontDestroyTexure = false, Action<bool> onReady = null)
	{
		if (!path.IsUsingDownloadPath)
		{
			tex.ClearTexture();
			tex.mainTexture = path.DefaultTexture;
			tex.enabled = null != path.DefaultTexture;
			if (null != onReady) onReady(false);
			return null;
		}
		var dp = path.DownloadPath;
		string filePath = WWWFile_DownloadPathExternalInterface.FilePath(dp), version = WWWFile_DownloadPathExternalInterface.Version(dp);
		var location = WWWFile_DownloadPathExternalInterface.Locations(dp);
		return Load(tex, path.DefaultTexture, !isCache && !isMarkingDontDestroyTexure, onReady, callback => isCache
			? WWWFile.LoadFrom_Ram_or_File_or_Location(WWWFile.TYPE.TEXTURE, WWWFile_DownloadPathExternalInterface.Url(dp), filePath, version, location, 16u, WWWFile.ORDER.NORMAL, callback)
			: WWWFile.LoadFrom_File_or_Location(WWWFile.TYPE.TEXTURE, filePath, version, location, 16u, WWWFile.ORDER.NORMAL, callback));
	}

	// Loads the image named by the query's "imageurl" (a URI query as in ss://fullpopup1?imageurl=...).
	public static WWWFile.Result SetTextureWithQuery(this UITexture tex, string query, bool isMakePixelPerfect)
	{
		string url;
		if (!UriQuery.ParseKeyValues(query).TryGetValue("imageurl", out url))
		{
			tex.ClearTexture();
			tex.enabled = false;
			return null;
		}
		return Load(tex, null, true, ok => { if (ok && isMakePixelPerfect) tex.MakePixelPerfect(); }, callback =>
			WWWFile.LoadFrom_Location(WWWFile.TYPE.TEXTURE, WWWFile.Location.CreateNet(url), 16u, WWWFile.ORDER.NORMAL, callback));
	}

	static WWWFile.Result Load(UITexture tex, Texture defaultTexture, bool destroyTexture, Action<bool> onReady, Func<WWWFile.OnResultCallback, WWWFile.Result> start)
	{
		tex.ClearTexture();
		tex.enabled = false;
		var state = loads.GetOrCreateValue(tex);
		int generation = state.generation;
		state.destroyTexture = destroyTexture;
		var ret = start(r =>
		{
			// A later SetTexture or ClearTexture, or the widget's destruction, makes this load stale.
			if (generation != state.generation || !tex) { r.Close(); return; }
			bool ok = r.Value.IsSucceed;
			tex.mainTexture = ok ? r.Value.Texture : defaultTexture;
			tex.enabled = null != tex.mainTexture;
			if (null != onReady) onReady(ok);
		});
		if (generation == state.generation) state.result = ret; else ret.Close();
		return ret;
	}

	// Stops the widget's pending load and lets go of the texture it loaded (destroying an own one).
	public static void ClearTexture(this UITexture tex)
	{
		Loaded state;
		if (!loads.TryGetValue(tex, out state)) return;
		++state.generation;
		if (null == state.result) return;
		var ret = state.result;
		state.result = null;
		if (ret.Value.IsDone && tex.mainTexture == ret.Value.Texture)
		{
			if (state.destroyTexture && ret.Value.Texture) UnityEngine.Object.Destroy(ret.Value.Texture);
			tex.mainTexture = null;
		}
		ret.Close();
	}
}
