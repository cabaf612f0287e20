/*
 * Shows up when the toggle is off and down when it is on. Either object may be left unset.
 */
using UnityEngine;

using com.quaretra.superstar.app.view;

public class ToggleObject : View
{
    public GameObject up;
    public GameObject down;

    public void SetToggleState(bool isToggle)
    {
        if (null != up)
            up.SetActive(!isToggle);
        if (null != down)
            down.SetActive(isToggle);
    }
}
