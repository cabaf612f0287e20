// Stand-in for the NGUI widget library: UIRoot, the top of an NGUI hierarchy.
using UnityEngine;

public class UIRoot : MonoBehaviour { }
