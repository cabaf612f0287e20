/*
 * Keeps one persistent set of game panels that survives scene loads and is reached through the
 * static Instance. Start wakes the child objects and registers the content views under "gp".
 * ResetAll puts the panels back to their base state. DestroyAll calls each content type's static
 * Purge before destroying the object and clearing Instance.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
public class GamePanels : View
{
	public UISharedPanel RearPanel;
	public UIPanel FrontPanel;
	public UISharedPanel EffectPanel;
	public OutGameMovie Movie;
	public Background Back;
	public UserInfo User;
	public Transform Hud;
	public CKTutorialMask tutorialMask;
	public Fade Fad;
	public Wait Wat;
	public LoadingIndicator Loading;
	public Transform Popups;

	public static GamePanels Instance {
		get; private set;
	}
	private void Awake() {
		DontDestroyOnLoad(gameObject);
		Instance = this;
	}

	private void Start()
	{
		// Each child object is woken before it is registered, and EffectPanel, Hud, Popups and
		// tutorialMask take part in neither step.
		RearPanel.gameObject.ForceAwake();
		FrontPanel.gameObject.ForceAwake();
		Movie.gameObject.ForceAwake();
		Back.gameObject.ForceAwake();
		User.gameObject.ForceAwake();
		Fad.gameObject.ForceAwake();
		Wat.gameObject.ForceAwake();
		Loading.gameObject.ForceAwake();

		AddView("gp", Movie);
		AddView("gp", Back);
		AddView("gp", User);
		AddView("gp", Fad);
		AddView("gp", Wat);
		AddView("gp", Loading);
	}

	// ゲームパネルの初期化
	public void ResetAll()
	{
		// Refresh keeps each shared panel active only while some content still counts on it, that
		// is while VisibleCount is above zero.
		RearPanel.Refresh();
		FrontPanel.Refresh();
		FrontPanel.gameObject.ForceAwake();	// ※描画優先度変更の反映のため
		EffectPanel.Refresh();
		Movie.Hide();
		Back.Hide();
		User.gameObject.SetActive(false);
	}

	// ゲームパネルの削除
	public static void DestroyAll()
	{
		OutGameMovie.Purge();
		Background.Purge();
		UserInfo.Purge();
		Fade.Purge();
		Wait.Purge();
		LoadingIndicator.Purge();

		// The guard lets DestroyAll run when no instance exists or after an earlier call, and then
		// it only does the Purge calls.
		if ( Instance ) { Destroy( Instance.gameObject ); Instance = null; }
	}
}

}	// namespace com.quaretra.superstar.app.view
