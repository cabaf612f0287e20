// Stand-in for the NGUI widget library: UIWidget, the base of every NGUI widget (keeps color, alpha and pivot; nothing draws).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	// Set by the code when the widget needs redrawing; nothing draws here.
	public bool isChanged;
	Transform mTrans;

	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	// Sets the widget's scale to its content's size in pixels.
	public virtual void MakePixelPerfect() { }
}
