/*
 * Tracks timed waits in a list and can block input behind a lock overlay. Active or
 * ActiveWithProgress shows the panel, adds a Data handle and counts its lock. Update derives each
 * wait's progress from elapsed time and completes finished ones. Stop removes a wait without
 * calling back, while Complete and CompleteAll call back. Overlay changes are broadcast under
 * SCREEN_LOCK, and hiding waits until two LateUpdates after the list empties.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace com.quaretra.superstar.app.view
{

public class Wait : GamePanelContents
{
	public delegate void OnProgressCallback ( Data handle );	///< 汎用コールバック

	public const int SCREEN_LOCK = 7774;	///< ロック状態の広報：通知発信種別

	///	待ちデータ
	public class Data
	{
		public Data( float l, bool usingLock, bool usingProgress, OnProgressCallback c )
		{
			// Update measures elapsed time from this Time.time value taken at creation.
			TimeStart = Time.time;
			TimeLength = l;
			IsUsingLock = usingLock;
			IsUsingProgress = usingProgress;
			Callback = c;
		}

		public float TimeStart { get; private set; }					///< 開始時刻（秒）
		public float TimeLength { get; private set; }					///< 継続時間（秒）
		public bool IsUsingLock { get; private set; }					///< ロック中：ロック中は操作できない
		/// <summary>
		/// Update computes Progress from elapsed time in either case; this flag only decides
		/// whether Callback also runs each frame before completion.
		/// </summary>
		public bool IsUsingProgress { get; private set; }				///< 進捗度：経過時間で管理するか別途で管理するか
		public OnProgressCallback Callback { get; private set; }		///< 待ち完了時のコールバック
		public float Progress { get; set; }			///< 進捗度
	};

	public UICache LockObject;

	// 待ちデータ（リスト・加除は先頭）：同時に同優先度で複数指定された場合を想定
	public LinkedList<Data> WaitList { get; private set; }

	// 動作中ロック
	private int LockCount;

	// インスタンス
	private static Wait Instance;

	// 動作中かどうか
	public static bool IsActive
	{
		// This is false when no instance exists or the list is empty, and Stop and Complete use it
		// to decide whether to schedule hiding.
		get { return ( null != Instance && null != Instance.WaitList && 0 < Instance.WaitList.Count ); }
	}

	// 強制削除
	public static void Purge()
	{
		// Purge only drops the static reference, after which every static call returns null or
		// false or does nothing.
		Instance = null;
	}

	// 開始処理
	protected override void OnAwake()
	{
		Instance = this;
		if ( null == WaitList )
			WaitList = new LinkedList<Data>();
	}

	//
	protected override void OnStart()
	{
		// 何もしない
	}

	// 動作開始
	public static Data Active( float timeLength, bool isUsingLock, OnProgressCallback callback )
	{
		return FireActive( timeLength, isUsingLock, false, callback );
	}

	//
	public static Data ActiveWithProgress( float timeLength, bool isUsingLock, OnProgressCallback callback )
	{
		return FireActive( timeLength, isUsingLock, true, callback );
	}

	//
	private static Data FireActive( float timeLength, bool isUsingLock, bool isUsingProgress, OnProgressCallback callback )
	{
		// With no instance, no wait is created and the caller gets a null handle.
		if ( null != Instance) {

			Instance.Show();	// ※表示を開始して受付予約

			// This cancels a pending hide, so a wait added during the two-frame delay keeps the
			// panel shown.
			Instance.WillHide = false;

			Data handle = new Data( timeLength, isUsingLock, isUsingProgress, callback );
			Instance.WaitList.AddLast( handle );

			Instance.IncreaseLock(handle.IsUsingLock);

			return handle;
		}
		return null;
	}

	// イベントロック
	private void IncreaseLock( bool isUsingLock )
	{
		if ( isUsingLock ) {
			Instance.LockCount++;
			// Only the first locking wait shows the overlay and broadcasts true, and later ones
			// just add to the count.
			if ( !Instance.LockObject.gameObject.activeSelf ) {
				Instance.LockObject.gameObject.SetActive( true );
				BroadcastTunnel<int,bool>.Notify( SCREEN_LOCK, true );
			}
		}
	}

	// イベントロック解除
	private void ReleaseLock( bool isUsingLock )
	{
		if ( isUsingLock ) {
			Instance.LockCount--;	// ※1秒間以下のものを想定しているのでリセット分考慮不要
			// The overlay goes off and false is broadcast only when the last lock is released.
			if ( 0 == Instance.LockCount && Instance.LockObject.gameObject.activeSelf ) {
				Instance.LockObject.gameObject.SetActive( false );
				BroadcastTunnel<int,bool>.Notify( SCREEN_LOCK, false );
			}
		}
	}

	private void ClearLock()
	{
		Instance.LockCount = 0;
		if ( Instance.LockObject.gameObject.activeSelf ) {
			Instance.LockObject.gameObject.SetActive( false );
		}
		// ClearLock broadcasts false even when the overlay was already off.
		BroadcastTunnel<int,bool>.Notify( SCREEN_LOCK, false );
	}

	// 動作停止
	public static bool Stop( Data handle )
	{
		if ( null != Instance ) {
			// Data does not override Equals, so Find matches the exact handle object, and an
			// unknown or already finished handle returns false.
			LinkedListNode<Data> node = Instance.WaitList.Find(handle);
			if ( null != node ) {
				Data data = node.Value;
				Instance.WaitList.Remove(node);

				Instance.ReleaseLock(data.IsUsingLock);

				if ( !IsActive )
					Instance.WillHide = true;

				return true;
			}
		}
		return false;
	}

	//
	public static void StopAll()
	{
		if ( null != Instance ) {
			Instance.WaitList.Clear();

			Instance.ClearLock();

			Instance.WillHide = true;
		}
	}

	//
	public static bool Complete( Data handle )
	{
		if ( null != Instance ) {
			LinkedListNode<Data> node = Instance.WaitList.Find(handle);
			if ( null != node ) {
				Data data = node.Value;
				// The callback runs last, after removal, lock release and hide scheduling. A wait
				// started inside the callback therefore clears WillHide again through FireActive.
				data.Progress = 1f;

				Instance.WaitList.Remove(node);

				Instance.ReleaseLock(data.IsUsingLock);

				if ( !IsActive )
					Instance.WillHide = true;

				if ( null != data.Callback )
					data.Callback(data);

				return true;
			}
		}
		return false;
	}

	//
	public static void CompleteAll()
	{
		if ( null != Instance ) {
			// Callbacks run while the nodes are still listed, so a wait appended by a callback is
			// reached by this same loop and then cleared.
			for ( LinkedListNode<Data> node = Instance.WaitList.First; null != node; node = node.Next ) {
				Data data = node.Value;
				data.Progress = 1f;
				if ( null != data.Callback )
					data.Callback(data);
			}
			Instance.WaitList.Clear();

			Instance.ClearLock();

			Instance.WillHide = true;
		}
	}

	// 毎フレーム処理
	private void Update()
	{
		if ( !IsActive ) return;

		LinkedListNode<Data> node = Instance.WaitList.First;
		while (null != node) {
			Data data = node.Value;

			// Example: with TimeLength 2 and TimeStart 10, progress is 0.5 at time 11 and 1 from
			// time 12. A length of zero or below completes on the first Update.
			data.Progress = ( 0 < data.TimeLength ) ? Mathf.Clamp01( (Time.time - data.TimeStart) / data.TimeLength ) : 1f;

			if (data.Progress == 1f) {
				// Next is taken before Complete removes the node, because a removed node no longer
				// links to its neighbours.
				node = node.Next;
				Complete(data);	// ※リスト情報から削除して、コールバック処理の呼出を行う

				// ※ロック解除はComplete内で実施済み
				// ※自動非表示はComplete内で実施済み
			}
			else {
				// 常にコールバック
				if ( data.IsUsingProgress && null != data.Callback )
					node.Value.Callback(data);

				node = node.Next;
			}
		}
	}

	// 動作可能と同時に消すと描画も消えるため、少し経たせる
	private void LateUpdate()
	{
		if (WillHide) {
			HideFrame++;
			// The panel hides on the second LateUpdate in a row with WillHide set; if a new wait
			// clears WillHide first, HideFrame is reset below.
			if (2 <= HideFrame) {
				Hide();
				WillHide = false;
				HideFrame = 0;
			}
		}
		else if (HideFrame != 0) {
			HideFrame = 0;
		}
	}

	//
	private bool WillHide;
	private int HideFrame;
}

}	// namespace com.quaretra.superstar.app.view
