// Stand-in for the NGUI widget library: UIButtonScale, which scales a button while it is pressed (nothing scales here).
using UnityEngine;

public class UIButtonScale : MonoBehaviour { }
