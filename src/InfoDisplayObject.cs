/*
 * Forwards press and drag input on a ranking page to its child named itemlist, so the ranking list
 * receives them. Pages of other types forward nothing.
 */
using UnityEngine;


public class InfoDisplayObject : MonoBehaviour
{
    public enum NewsType
    {
        None = 0,
        ImageNews = 1,
        DailyRank = 2,
        WeeklyRank = 3

    }

    public NewsType newsType;

    public GameObject ChildPanel { get; set; }

    /// <summary>
    /// The object needs a child named itemlist when Awake runs.
    /// </summary>
    void Awake()
    {
        ChildPanel = gameObject.transform.FindChild("itemlist").gameObject;
    }
    void OnPress(bool pressed)
    {
        if (newsType == NewsType.DailyRank || newsType == NewsType.WeeklyRank)
            ChildPanel.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
    }

    void OnDrag(Vector2 delta)
    {
        if (newsType == NewsType.DailyRank || newsType == NewsType.WeeklyRank)
            ChildPanel.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
    }
}
