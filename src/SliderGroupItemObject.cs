/*
 * One page indicator dot with a normal look and a selected look, and exactly one of the two is
 * active after either call.
 */
using UnityEngine;

using com.quaretra.superstar.app.view;

public class SliderGroupItemObject : View
{
    public GameObject normal; 
    public GameObject selected;

    public void SetSelectedState()
    {
        normal.SetActive(false);
        selected.SetActive(true);
    }
    public void ResetState()
    {
        normal.SetActive(true);
        selected.SetActive(false);
    }
}
