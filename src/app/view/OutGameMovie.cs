/*
 * Plays out-of-game videos picked by integer key into a UI texture. It falls back to a built-in
 * location when a key is not registered, or once when the first start reports error -10106. Open
 * looks up the key, disposes the previous video after taking its texture for reuse, and starts
 * through DoOpen. The start callback makes the texture visible and lets the decoration follow the
 * panel's visibility. Close frees the video and texture and resets Focused to -1.
 */
using UnityEngine;
using System.Collections.Generic;

namespace com.quaretra.superstar.app.view
{
public class OutGameMovie : GamePanelContents
{
	/// 動画再生データ
	public class Location
	{
		public string uri;
		public string path;
		public Location (string uri, string path) { this.uri = uri; this.path = path; }
	}
	public UITexture Tex;
	public UICache Deco;
	public VideoTexCS.Video Video;
	public Dictionary<int, Location> Locations = new Dictionary<int, Location>();
	/// <summary>
	/// This is the fallback for keys that Find does not know. SetBuiltIn changes its fields in
	/// place, so it stays the same object that RetryDoOpen compares against.
	/// </summary>
	public Location LocationBuiltIn = new Location(string.Empty, string.Empty);
	/// <summary>
	/// Open compares this value so that moving to another key with the same uri keeps the running
	/// video instead of reopening it.
	/// </summary>
	public string CurrentPlayVideoUri;

	/// インスタンス
	public static OutGameMovie Instance;

	/// スコープ：開始処理が失敗した場合の情報再試行用データ
	private struct DoOpenData
	{
		public Location loc;
		public bool isAutoStart;
		public Texture2D sharedTexture;
	}

	/// <summary>
	/// Carries the location, the auto-start flag and the shared texture from Open through DoOpen
	/// and RetryDoOpen. It is reset after a successful start and on Close.
	/// </summary>
	private DoOpenData _DoOpenData = new DoOpenData();

	/// 追加
	public void Add( int key, string uri, string path ) { Locations.Add( key, new Location(uri,path) ); }

	/// 置き換え
	public bool Replace( int key, string uri, string path ) {
		if ( Locations.ContainsKey(key) ) {
			Locations[key] = new Location(uri,path);
			return true;
		}
		return false;
	}

	/// 削除
	public bool Remove( int key ) { return Locations.Remove( key ); }

	/// 検索（失敗したら無視）
	public Location Find( int key )
	{
		Location loc;
		return Locations.TryGetValue( key, out loc ) ? loc : null;
	}

	/// 組み込みビデオ設定
	public void SetBuiltIn( string uri, string path )
	{
		LocationBuiltIn.uri = uri;
		LocationBuiltIn.path = path;
	}

	/// 開始済みかどうか
	public bool IsOpened { get { return ( null != Video ); } }

	/// 強制削除
	public static void Purge()
	{
		if ( Instance ) {
			Instance.Close();
			Instance = null;
		}
	}

	/// 注目
	public int Focused { get; private set; }

	protected override void OnAwake()
	{
		Instance = this;
		Focused = -1;
	}

	protected override void OnStart()
	{
		// 動画テクスチャは表示のために最初必要初期化する。
		Tex.alpha = 0f;
		Deco.gameObject.SetActive( false );
	}

	//
	public void Open( int key, bool isAutoStart )
	{
		// Opening the focused key again, or a key whose uri is already playing, only turns
		// playback on. For example, Open(3, true) twice makes the second call set Video.Play only
		// if it was off.
		if ( Focused != key ) {
			// ビデオ情報をLocationsから検索する
			Focused = key;
			_DoOpenData.loc = Find(key) ?? LocationBuiltIn;
			_DoOpenData.isAutoStart = isAutoStart;

			// 検索したビデオ情報が違うかどうか判定する。
			if ( CurrentPlayVideoUri != _DoOpenData.loc.uri ) {
				// 新しいビデオ情報に更新する。
				CurrentPlayVideoUri = _DoOpenData.loc.uri;

				// 前のビデオを止する。
				Stop();

				// 前のビデオが存在している場合、開始時に共有ビデオテクスチャを渡す。
				_DoOpenData.sharedTexture = null;
				// The old texture is read before Dispose and passed to Create as the shared
				// texture for the new video.
				if ( null != Video ) {
					_DoOpenData.sharedTexture = Video.Texture;	// ※パフォーマンス対策
					Video.Dispose();
					Video = null;
				}

				// 開始
				DoOpen();
				return;
			}
		}
		// ※自動再生OFFの指定があるので動画の停止再生ではなく、再開で判じる
		if (isAutoStart && !Video.Play) { Video.Play = true; }
	}

	/// 開始処理
	private void DoOpen()
	{
		// The error delegate writes to this local. The check after Create therefore reacts only to
		// an error reported during the Create call itself.
		int errorCodeCaptured = 0;

		Video = VideoTexCS.Create( _DoOpenData.loc.uri, _DoOpenData.isAutoStart, true, 0, true,
			delegate (VideoTexCS.Video v, int s) {
				// Only this status is handled, and any other status leaves the texture at alpha 0.
				if (s == 102) {	// 開始処理が成功したら、
					// 動画テクスチャを表示するように
					Tex.alpha = 1f;
					Tex.mainTexture = v.Texture;
					// The decoration turns on only if the panel is visible now; otherwise OnShow
					// turns it on later because alpha is no longer 0.
					Deco.gameObject.SetActive(IsVisibled);
					_DoOpenData = new DoOpenData();
				}
			},
			_DoOpenData.sharedTexture,
			delegate (int errorCode) { errorCodeCaptured = errorCode; }	// エラーコードをキャプチャ
		);
		// Only negative codes go to the retry path.
		if (0 > errorCodeCaptured) RetryDoOpen(errorCodeCaptured);
	}

	/// 開始済みのビデオデータに不備があった場合、再試行を行う。
	private void RetryDoOpen( int errorCode )
	{
		// 再試行：外部ビデオを検知できない場合、組み込みビデオからの再生に
		if ( errorCode == -10106 && _DoOpenData.loc != LocationBuiltIn ) {
			// There is at most one retry, because the second attempt already uses LocationBuiltIn,
			// so a further -10106 is only logged.
			_DoOpenData.loc = LocationBuiltIn;
			CurrentPlayVideoUri = _DoOpenData.loc.uri;
			DoOpen();
			return;
		}
		// ログ
		Debug.LogWarning( "OUTGAME_MOVIE:"+errorCode );
	}

	//
	public bool IsPrepared { get { return ( null == Video ) ? false : Video.IsPreparePlay; } }
	//
	public void Play() { if ( null != Video ) Video.Play = true; }
	//
	public void Pause() { if ( null != Video ) Video.Pause = true; }
	//
	public void Resume() { if ( null != Video ) Video.Pause = false; }
	//
	public void Stop() { if ( null != Video ) Video.Play = false; }

	//
	public void Close()
	{
		Stop();

		if ( null != Video ) {
			Video.Dispose();
			Video = null;
		}

		// Close also runs from Purge, and the Unity object checks skip Tex and Deco when they have
		// already been destroyed.
		if ( Tex && Tex.gameObject ) {
			if ( null != Tex.mainTexture ) {
				// This destroys the texture that the start callback took from the video, after the
				// video itself has been disposed.
				Destroy(Tex.mainTexture);
				Tex.mainTexture = null;
			}
			Tex.alpha = 0f;
		}

		if ( Deco && Deco.gameObject ) Deco.gameObject.SetActive(false);

		CurrentPlayVideoUri = string.Empty;
		Focused = -1;
		_DoOpenData = new DoOpenData();	// 再試行情報をリセット
	}

	/// <summary>
	/// Alpha becomes 1 only after a successful start, so the decoration comes back on show only
	/// when a video is running.
	/// </summary>
	protected override void OnShow() { if ( Tex.alpha != 0f ) Deco.gameObject.SetActive(true); }
	protected override void OnHide() { Deco.gameObject.SetActive(false); }
}

}	// namespace com.quaretra.superstar.app.view
