// Stand-in for the NGUI widget library: UIDraggablePanel, a panel whose content is scrolled by dragging (nothing scrolls).
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	UIPanel mPanel;

	public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }

	// Box around the widgets below the panel, taken from their local positions and scales.
	public Bounds bounds
	{
		get
		{
			UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
			if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
			float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
			foreach (UIWidget w in widgets)
			{
				Vector3 p = w.cachedTransform.localPosition, s = w.cachedTransform.localScale;
				minX = Mathf.Min(minX, p.x - s.x * 0.5f); maxX = Mathf.Max(maxX, p.x + s.x * 0.5f);
				minY = Mathf.Min(minY, p.y - s.y * 0.5f); maxY = Mathf.Max(maxY, p.y + s.y * 0.5f);
			}
			return new Bounds(new Vector3((minX + maxX) * 0.5f, (minY + maxY) * 0.5f, 0f), new Vector3(maxX - minX, maxY - minY, 0f));
		}
	}

	public void ResetPosition() { }
}
