/*
 * A menu toggle: each OnClick flips isToggle, shows or hides the buttons object and sets the
 * control's ToggleObject to match. Awake starts the menu closed.
 */
using UnityEngine;

using com.quaretra.superstar.app.view;

public class OpMenuView : View
{
    public GameObject control;
    public GameObject buttons;

    private bool isToggle;

    // Use this for initialization
    void Awake()
    {
        isToggle = false;
        buttons.SetActive(isToggle);
    }

    public void SetOpMenuVisible(bool isVisible)
    {
        gameObject.SetActive(isVisible);
    }

    public void OnClick(GameObject target)
    {
        isToggle = !isToggle;

        ToggleObject toggleObj = control.GetComponent<ToggleObject>();
        toggleObj.SetToggleState(isToggle);

        buttons.SetActive(isToggle);
    }
}
