/*
 * Builds a swipeable strip of info pages from ParamsList: image news pages and daily or weekly
 * ranking panels are instantiated under the circular panel's base transform, each named by its
 * index, with one slider dot per page. Initialise must run after ParamsList is filled, and it
 * stores the ranking panels that the Update*Time and Update*Item methods forward to. Page-change
 * events from the panel select the matching dot and set lastOne, which the auto-scroll coroutine
 * uses as its next target. A news page's close button removes the current page and rebuilds the
 * panel and dots after a short delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using com.quaretra.superstar.app.view;

using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;

public class GroupPanelView : View
{
    public class Params
    {
        public InfoDisplayObject.NewsType newsType;
        public GameNewsObject.Params newsParams;
        public RankingPanel.Params rankParams;
    }

    public List<Params> ParamsList { get; set; }

    public List<SliderGroupItemObject> sliderItemList;

    public Transform sliderTrans;

    public UIDraggableCircularPanel InfoDisplayPanel;

    public Object imageNewsPrefab;
    public Object rankPanelPrefab;
    public Object sliderItemPrefab;

	private int lastOne;
    public void Initialise(Transform rootScene)
    {
        Transform parentItem = InfoDisplayPanel.BasePositionTransfrom;

        int paramsCount = ParamsList.Count;

        for (int i = 0; i < ParamsList.Count; i++)
        {
            Params pi = ParamsList[i];

            if (pi.newsType == InfoDisplayObject.NewsType.ImageNews)
            {
                // Image news pages send clicks and mouse-over to the root scene, and send their
                // close button to this object's OnInfoDisplayNotShowToday.
                GameObject newsItem = AddChildObject(imageNewsPrefab, parentItem, i);
                GameNewsObject newsItemObj = newsItem.GetComponent<GameNewsObject>();
                newsItemObj.SetPanelContent2(rootScene.gameObject, "OnGameNews", "OnNewsPress");
                newsItemObj.SetCloseBtn(this.gameObject, "OnInfoDisplayNotShowToday");
                newsItemObj.Refresh(pi.newsParams);
            }
            else    //if rank panel
            {
                // Every type other than ImageNews, None included, builds a ranking panel, and only
                // DailyRank becomes the daily one.
                GameObject rankItem = AddChildObject(rankPanelPrefab, parentItem, i);
                RankingPanel rankPanel = rankItem.GetComponent<RankingPanel>();

                if (pi.newsType == InfoDisplayObject.NewsType.DailyRank)
                {
                    // SetPanelType sets RankType, which Refresh reads, so it has to come first.
                    rankPanel.SetPanelType(true);
                    DailyRankingPanel = rankPanel;
                }
                else
                {
                    rankPanel.SetPanelType(false);
                    WeeklyRankingPanel = rankPanel;
                }
                rankPanel.Refresh(pi.rankParams);
            }
        }
        InfoDisplayPanel.testItemCount = paramsCount;
        CreateSliderGroup(paramsCount);
		
			InfoDisplayPanel.enabled = true;
        	if (autoScroll && TutorialControl.IsCompleted)
			{
	            StartCoroutine(AutoScrollPages());
	        }
		
    }

    public RankingPanel DailyRankingPanel;   
    public void UpdateDailyTime(string time)
    {
        DailyRankingPanel.UpdateTime(time);
    }

    public RankingPanel WeeklyRankingPanel;
    public void UpdateWeeklyTime(string time)
    {
        WeeklyRankingPanel.UpdateTime(time);
    }

	public void UpdateDailyItem(int rankId)
	{
        DailyRankingPanel.UpdateItem(rankId);
	}

	public void UpdateWeeklyItem(int rankId)
	{
        WeeklyRankingPanel.UpdateItem(rankId);
	}

    void CreateSliderGroup( int num )
    {
        // Old dots are destroyed immediately so that a rebuild does not leave stale dots in the
        // list.
        if (sliderItemList == null)
        {
            sliderItemList = new List<SliderGroupItemObject>();
        }
        else 
        {
            for (int i = 0; i < sliderItemList.Count; i++)
            {
                DestroyImmediate( sliderItemList[i].gameObject );
            }
            sliderItemList.Clear();
        }

        // Dots sit 54 units apart, centred on zero. For num 4, tpos.x is -54*2+27 = -81, which
        // gives -81, -27, 27 and 81. For num 3 it is -54, which gives -54, 0 and 54.
        Vector3 tpos;
        if (num % 2 == 0)
            tpos = new Vector3( -54 *(num / 2) + 27, 0, 0);
        else
            tpos = new Vector3( -54 *(num / 2), 0, 0);

        for (int i = 0; i < num; i++)
        {
            GameObject group = AddChildObject(sliderItemPrefab, sliderTrans, i);
            group.transform.localPosition = new Vector3(54 * i, 0, 0) + tpos;
            SliderGroupItemObject groupObj = group.GetComponent<SliderGroupItemObject>();
            groupObj.ResetState();
            sliderItemList.Add(groupObj);
        }

        // When num is 0 the list is empty and no dot is selected.
        if (sliderItemList.Count > 0)
            sliderItemList[0].SetSelectedState();
    }

    GameObject AddChildObject(Object prebfab, Transform parent, int i)
    {
        // The child is named by its index, and RemovePage later uses that name to find the page to
        // destroy. Scale and position are reset after parenting.
        GameObject child = Instantiate(prebfab) as GameObject;
		child.name = i.ToString ();
        child.transform.parent = parent;
        child.transform.localScale = Vector3.one;
        child.transform.localPosition = Vector3.zero;
        return child;
    }

    void Start()
    {
        // Page-change events from the circular panel drive dot selection and lastOne.
        InfoDisplayPanel.OnEventUpdatePage = GroupUpdatePage;
    }

    /// <summary>
    /// Static, so this setting is shared by every GroupPanelView.
    /// </summary>
    static bool autoScroll = true;
    public static bool AutoScrollPage
    {
        get { return autoScroll; }
        set { autoScroll = value; }
    }

    /// <summary>
    /// Waits three seconds, then centres page lastOne every three seconds. It stops once lastOne
    /// reaches the last dot index or autoScroll is off, and it repeats that check after each move
    /// so the loop ends without one more wait.
    /// </summary>
    IEnumerator AutoScrollPages()
    {
        WaitForSeconds wait = new WaitForSeconds(3f);
        yield return wait;

        while (true)
        {
		    if (lastOne >= sliderItemList.Count-1 || autoScroll == false)
                yield break;

			InfoDisplayPanel.SetCenterIndex(lastOne, true);
			
			if (lastOne >= sliderItemList.Count-1 || autoScroll == false)
                yield break;
			
            yield return wait;
        }
    }

    /// <summary>
    /// The page is found by the index name given in AddChildObject. After 0.3 seconds the panel is
    /// rebuilt with one item fewer and the dots are recreated for the new count.
    /// </summary>
    private void RemovePage(int pageToBeRemoved)
    {
            Destroy(InfoDisplayPanel.BasePositionTransfrom.FindChild(pageToBeRemoved.ToString()).gameObject);
            StartCoroutine(ReBuildInfoDisplayPanel());
    }

    IEnumerator ReBuildInfoDisplayPanel()
    {
        yield return new WaitForSeconds(0.3f);
        InfoDisplayPanel.SetItemCount(InfoDisplayPanel.testItemCount -= 1, 0f, true);
        InfoDisplayPanel.BuildItems(true);
        CreateSliderGroup(InfoDisplayPanel.testItemCount);
    }

    private void OnInfoDisplayNotShowToday()
    {
        RemovePage(InfoDisplayPanel.PageIndex); 
    }

    private void OnGroupInfoDisplay()
    {
    }

    void GroupUpdateData(UIDraggableCircularPanel.OnEventUpdateDataParam e)
    {
    }
    void GroupUpdatePage(UIDraggableCircularPanel.OnEventUpdatePageParam e)
    {
        for (int i = 0; i < sliderItemList.Count; i++)
        {
            sliderItemList[i].ResetState();
        }
        // e.pageIndex must be a valid dot index. lastOne becomes the page after it, ready for
        // AutoScrollPages.
        sliderItemList[e.pageIndex].SetSelectedState();

		lastOne = (e.pageIndex + 1);
    }

    void InfoDisplayUpdateData(UIDraggableCircularPanel.OnEventUpdateDataParam e)    
    {
    }  
}
