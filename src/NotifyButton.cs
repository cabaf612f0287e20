/*
 * Mirrors presses on this object onto the tutorial mask's pointed button by driving every
 * UIButtonColor on that button.
 */
using UnityEngine;

using com.quaretra.superstar.app.view;

/// <summary>
/// 튜토리얼 NotifyButton 기능 확장용..
/// </summary>
public class NotifyButton : MonoBehaviour
{
    bool pressed = false;
    
    bool changedColor = false;

    CKTutorialMask mask;
    public void registerTutorialMask(CKTutorialMask tm)
    {
        mask = tm;
    }

    /// <summary>
    /// registerTutorialMask must be called before any press, because mask is read without a check.
    /// </summary>
    protected virtual void OnPress(bool isPressed)
    {
        GameObject target = mask.PointBtn;
        if (target)
        {
            var colors = target.GetComponents<UIButtonColor>();
            if (colors != null)
            {
                foreach (var bcolor in colors)
                {
                    bcolor.PressColor(isPressed);
                }
            }
        }
    }
}
