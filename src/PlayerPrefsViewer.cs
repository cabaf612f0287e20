/*
 * An empty MonoBehaviour that declares no fields or methods of its own.
 */
using com.quaretra.superstar.app.control.contents;
using UnityEngine;


public class PlayerPrefsViewer : MonoBehaviour
{
}
