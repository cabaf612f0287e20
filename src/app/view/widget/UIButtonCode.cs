using UnityEngine;

/// <summary>A button that code tests by hand: its touch area in NGUI local coordinates.</summary>
public class UIButtonCode : MonoBehaviour
{
	public Rect rect;
}
