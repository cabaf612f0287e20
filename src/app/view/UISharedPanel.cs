/*
 * Counts the contents that share one UIPanel and keeps the panel active while at least one has
 * called Show without a matching Hide.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view
{

public class UISharedPanel : MonoBehaviour
{
	public UIPanel Panel;

	public int VisibleCount { get; private set; }

	private void Awake()
	{
	}

	private void Start()
	{
		VisibleCount = 0;
	}

	public void Refresh()
	{
		Panel.gameObject.SetActive( ( 0 < VisibleCount ) );
	}

	public void Show()
	{
		if ( VisibleCount == 0 )
			Panel.gameObject.SetActive(true);

		VisibleCount++;
	}

	public void Hide()
	{
		// Hide calls beyond the count clamp it at zero and keep the panel off.
		VisibleCount--;
		if ( 0 >= VisibleCount ) {
			VisibleCount = 0;
			Panel.gameObject.SetActive(false);
		}
	}
}

}	// namespace com.quaretra.superstar.app.view
