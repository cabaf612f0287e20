// Stand-in for the NGUI widget library: UICamera, which turns touches into NGUI events (no input is read here).
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static bool EnableProcessTouch = true;
	public static bool EnableProcessOthers = true;

	public bool allowMultiTouch = true;
}
