// Stand-in for the NGUI widget library: UIPanel, the owner of a group of widgets (keeps its culled objects; nothing draws).
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public class RectCulling
	{
		public Vector2 Padding;
		public List<GameObject> Objects = new List<GameObject>();
	}

	public RectCulling rectCulling = new RectCulling();

	public void Refresh() { }

	public void ResetRoot() { }

	public void ResetRectCulling() { rectCulling = new RectCulling(); }

	public void AddCullingObject(GameObject go, bool includeChildren = false) { rectCulling.Objects.Add(go); }
}
