/*
 * Unity component declaring two integer fields and a scroll position alongside Start and Update
 * callbacks.
 */
using UnityEngine;

public class FTWrapperTest : MonoBehaviour {

	int					gryph;
	int					faceId;

	Vector2 scroll;

	void Start () {
	}

	void Update () {
	}
}
