/*
 * Opens the system bridge in Awake, skipping the call if it is already open.
 */
using UnityEngine;

public class SystemBridgeComponent : MonoBehaviour {

	// Use this for initialization
	private void Awake () {
        if(!SystemBridgeCS.sysb_is_opened())
        {
            SystemBridgeCS.Open();
        }
	}
}
