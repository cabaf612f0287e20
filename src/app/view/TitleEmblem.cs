/*
 * Keeps a circular emblem panel scrolling continuously. Init copies EmblemInfo.OrderList into a
 * local array, gives the panel that item count, starts it at a random index and seeds X from the
 * panel's scroll position. Update then applies X and adds ScorllX each frame. The panel calls
 * EmblemUpdateData to give a control the texture of the emblem at its offset index.
 */
using System.Collections.Generic;

namespace com.quaretra.superstar.app.view
{
    public class TitleEmblem : UnityEngine.MonoBehaviour
    {
        public UIDraggableCircularPanel EmblemPanel;
        public UITexture[] EmblemObjectList;
        FastArray<EmblemInfo> EmblemInfoList;

        public float ScorllX = 1.5f;
        float X;

        void Update()
        {
            EmblemPanel.SetScroll(X, false);
            X += ScorllX;
        }

        public bool IsInit { get; private set; }

        public void Init()
        {
            IsInit = true;

            var emblemCount = EmblemInfo.OrderList.Count;
            EmblemInfoList = new FastArray<EmblemInfo>(emblemCount);

            foreach (var emblemInfo in EmblemInfo.OrderList)
            {
                EmblemInfoList.Add(emblemInfo);
            }

            // Integer Random.Range excludes its maximum, so index lies in 0..emblemCount-1.
            var index = UnityEngine.Random.Range(0, emblemCount);

            EmblemPanel.OnEventUpdateData = EmblemUpdateData;
            EmblemPanel.SetItemCount(emblemCount, 0f, false);
            EmblemPanel.SetFirstIndex(index, false);

            X = EmblemPanel.CurrentScrollPosition;
        }

        void EmblemUpdateData(UIDraggableCircularPanel.OnEventUpdateDataParam e)
        {
            EmblemObjectList[e.controlOriginalArrayIndex].SetTexture((TexturePath)EmblemInfoList[e.offsetIndex].DownloadPath, true, true, null);
        }
    }
}
