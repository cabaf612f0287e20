using UnityEngine;

namespace com.quaretra.superstar.app.view
{

/// <summary>
/// Base for panels drawn inside a shared panel. Show and Hide ignore repeats, so each visible panel
/// counts once in the shared count.
/// </summary>
public abstract class GamePanelContents : View
{
	public bool IsVisibled { get; private set; }

	private void Awake()
	{
		OnAwake();
	}

	private void Start()
	{
		// Every panel not yet shown starts hidden whatever its scene state, and OnStart runs after that.
		if ( !IsVisibled )
			gameObject.SetActive(false);
		OnStart();
	}

	public void Show()
	{
		if ( IsVisibled ) return;

		// Registers with the shared panel before activating, so the parent panel is on first.
		if ( SharedPanel )
			SharedPanel.Show();

		gameObject.SetActive(true);
		IsVisibled = true;

		OnShow();
	}

	public void Hide()
	{
		if ( !IsVisibled ) return;

		if ( SharedPanel )
			SharedPanel.Hide();

		gameObject.SetActive(false);
		IsVisibled = false;

		OnHide();
	}

	protected abstract void OnAwake();
	protected abstract void OnStart();
	protected virtual void OnShow() {}
	protected virtual void OnHide() {}

	public UISharedPanel SharedPanel;

}

}	// namespace com.quaretra.superstar.app.view
