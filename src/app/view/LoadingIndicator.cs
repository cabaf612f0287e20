/*
 * Shows a spinning loading indicator with cycling emblem animations, shared by two independent
 * requesters tracked in the static IsOne and IsTwo flags. Active, ActiveWithSmooth and ActiveTwo
 * set their flag and show the indicator if it is not visible. Complete and CompleteTwo clear their
 * flag and ask for a hide, which LateUpdate carries out two frames later only if both flags are
 * then clear. While visible, Update spins the ring and moves on to the next emblem when each
 * animation ends, and LateUpdate steps the alpha through Wait, FadeIn and Render. OnLoadEmblems
 * creates emblem children from downloaded textures, then SetupEmblems rebuilds the Emblems array
 * from them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using com.quaretra.superstar.app.util;
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
    public class LoadingIndicator : GamePanelContents
    {
        /// <summary>
        /// Wait keeps everything transparent for WaitTime, FadeIn ramps alpha over FadeInTime, and
        /// Render is fully visible. LateUpdate only advances the first two.
        /// </summary>
        public enum RENDER
        {
            /// <summary>
            /// 대기
            /// </summary>
            Wait,
            /// <summary>
            /// SmoothIn
            /// </summary>
            FadeIn,
            Render,
        }

        /// <summary>
        /// Pairs an emblem's cached object, which plays its animation, with the sprite colour
        /// component used to set its alpha.
        /// </summary>
        [System.Serializable]
        public class EmblemUnit
        {
            public UICache e = null;
            public UISpriteColor c = null;
        }
        /// <summary>
        /// Broadcast key, sent true when the indicator is shown and false when it is finally
        /// hidden.
        /// </summary>
        public const int SCREEN_LOCK = 7773;



        public UICache Loading = null;
        /// <summary>
        /// Degrees added each Update, so the spin speed depends on frame rate.
        /// </summary>
        public int RotateSpeed = 10;
        public int Rotate = 0;

        private const float AlphaMax_Circle = 1f;
        /// <summary>
        /// SetAlpha lerps the circle and shadow from FadeStartAplha times these maxima up to the
        /// maxima. For example, FadeStartAplha 0.5 starts the shadow at 0.196.
        /// </summary>
        private const float AlphaMax_Shadow = 0.392f;

        public EmblemUnit[] Emblems;
        public int EmblemIdx = 0;

        public UISpriteColor ColorCircle;
        public UISpriteColor ColorShadow;

        /// <summary>
        /// Read only in OnAwake, so changing it later does not change the start alphas.
        /// </summary>
        public float FadeStartAplha = 0f;
        private float StartTime = 0f;
        public float WaitTime = 0.5f;
        public float FadeInTime = 0.5f;
        private float StartFadeInCircleAlpha = 0f;
        private float StartFadeInShadowAlpha = 0f;

        /// <summary>
        /// Static flags for requester one (Active and ActiveWithSmooth) and requester two
        /// (ActiveTwo), and the indicator is hidden only when both are clear.
        /// </summary>
        public static bool IsOne = false;
        public static bool IsTwo = false;


        private static LoadingIndicator Instance = null;


        public RENDER RenderState
        {
            get;
            private set;
        }

        /// <summary>
        /// Reflects whether the indicator is visible, not the request flags, and is false when no
        /// instance exists.
        /// </summary>
        public static bool IsActive
        {
            get
            {
                return (null == Instance) ? (false) : (Instance.IsVisibled);
            }
        }

        private bool WillHide = false;
        private int HideFrame = 0;

        #region Static
        public static void Purge()
        {
            Instance = null;
        }
        #endregion



        #region Unity
        protected override void OnAwake()
        {
            Instance = this;
            StartFadeInCircleAlpha = FadeStartAplha * AlphaMax_Circle;
            StartFadeInShadowAlpha = FadeStartAplha * AlphaMax_Shadow;

            // A new instance starts with no requests, so flags left from an earlier instance do
            // not keep it shown.
            IsOne = false;
            IsTwo = false;
        }

        protected override void OnStart()
        { }

        void Update()
        {
            if (false == IsActive)
            {
                return;
            }

            Rotate += RotateSpeed;

            // Wraps past a full turn. For example, 355 plus 10 gives 365, which becomes 5.
            if (Rotate > 360)
            {
                Rotate -= 360;
            }

            Quaternion quatJ = Quaternion.identity;
            quatJ.eulerAngles = new Vector3(0, 0, Rotate);
            // Slerp with t 1.0 returns quatJ, so this sets the rotation directly.
            Loading.transform.rotation = Quaternion.Slerp(Loading.transform.rotation, quatJ, 1.0f);

            var emblem = Emblems[EmblemIdx].e;
            // When the current emblem's animation ends, StopEmblem stops it and advances the
            // index, then the next emblem starts playing.
            if (false == emblem.animation.isPlaying)
            {
                StopEmblem();
                Emblems[EmblemIdx].e.AnimationPlayAndShow(isPlay: true, isActiveRecursively: true);
            }
        }

        private void StopEmblem()
        {
            Emblems[EmblemIdx].e.AnimationPlayAndShow(isPlay: false, isActiveRecursively: true);
            IncreaseEmblemIndex();
        }
        /// <summary>
        /// Wraps to the first emblem. With three emblems, index 2 goes to 0.
        /// </summary>
        private void IncreaseEmblemIndex()
        {
            EmblemIdx++;
            if (EmblemIdx >= Emblems.Length)
            {
                EmblemIdx = 0;
            }
        }
        #endregion

        #region Show/Hide
        public static void Active()
        {
            if (null != Instance)
            {
                // Only the first call while IsOne is clear can show the indicator. Repeated calls
                // just cancel a pending hide.
                if (false == IsOne)
                {
                    IsOne = true;
                    if (false == IsActive)
                        Instance.FireShowIndicator(isSmooth: false);
                }
                // Cancels a hide that Complete queued for the next LateUpdates.
                Instance.WillHide = false;
            }
        }

        public static void ActiveWithSmooth()
        {
            if (null != Instance)
            {
                if (false == IsOne)
                {
                    IsOne = true;
                    if (false == IsActive)
                        Instance.FireShowIndicator(isSmooth: true);
                }
                Instance.WillHide = false;
            }
        }

        public static void ActiveTwo()
        {
            if (null != Instance)
            {
                if (false == IsTwo)
                {
                    IsTwo = true;
                    // Requester two always uses the smooth show.
                    if (false == IsActive)
                        Instance.FireShowIndicator(isSmooth: true);
                }
                Instance.WillHide = false;
            }
        }


        /// <summary>
        /// Resets the spin, restarts the timer and picks the first render state. A smooth show
        /// waits transparent if WaitTime is positive, otherwise fades from 0 if FadeInTime is
        /// positive, otherwise renders at once. A non-smooth show renders at full alpha
        /// immediately.
        /// </summary>
        private void FireShowIndicator(bool isSmooth)
        {
            Rotate = 0;

            Quaternion quatJ = Quaternion.identity;
            quatJ.eulerAngles = new Vector3(0, 0, Rotate);
            Loading.transform.rotation = Quaternion.Slerp(Loading.transform.rotation, quatJ, 1.0f);

            StartTime = Time.time;
            if (isSmooth)
            {
                if (0f < WaitTime)
                {
                    RenderState = RENDER.Wait;

                    HideAlpha();
                }
                else if (0f < FadeInTime)
                {
                    RenderState = RENDER.FadeIn;

                    SetAlpha(0f);
                }
                else
                {
                    RenderState = RENDER.Render;

                    SetAlpha(1f);
                }
            }
            else
            {
                RenderState = RENDER.Render;

                SetAlpha(1f);
            }
            Show();
            // Plays the emblem at the current index, so each show continues from where the last
            // one stopped.
            Emblems[Instance.EmblemIdx].e.AnimationPlayAndShow(isPlay: true, isActiveRecursively: true);
            Loading.gameObject.SetActive(true);

            BroadcastTunnel<int, bool>.Notify(SCREEN_LOCK, true);
        }

        /// <summary>
        /// Makes the circle and shadow fully transparent as well. By contrast, SetAlpha(0) leaves
        /// them at their FadeStartAplha-based start alphas and only zeroes the emblems.
        /// </summary>
        public void HideAlpha()
        {
            ColorCircle.ForceUpdate(new Color(1f, 1f, 1f, 0f));
            ColorShadow.ForceUpdate(new Color(1f, 1f, 1f, 0f));
            for (int i = 0; i < Emblems.Length; ++i)
            {
                Emblems[i].c.ForceAlpha = 0f;
            }
        }

        public void SetAlpha(float alpha)
        {
            // Alpha is clamped to 0..1. SetAlpha(1) gives the circle 1, the shadow 0.392 and the
            // emblems 1.
            alpha = Mathf.Clamp01(alpha);
            // 원 이미지
            ColorCircle.ForceUpdate(new Color(1f, 1f, 1f, Mathf.Lerp(StartFadeInCircleAlpha, AlphaMax_Circle, alpha)));

            // 그림자 이미지
            ColorShadow.ForceUpdate(new Color(1f, 1f, 1f, Mathf.Lerp(StartFadeInShadowAlpha, AlphaMax_Shadow, alpha)));

            // 이모티콘
            for (int i = 0; i < Emblems.Length; ++i)
            {
                Emblems[i].c.ForceAlpha = alpha;
            }
        }

        public static void Complete()
        {
            // Does nothing unless requester one is active, so extra calls are ignored.
            if ((null != Instance) && IsOne)
            {
                IsOne = false;
                Instance.WillHide = true;
            }
        }

        public static void CompleteTwo()
        {
            if ((null != Instance) && IsTwo)
            {
                IsTwo = false;
                Instance.WillHide = true;
            }
        }
        #endregion


        #region MonoBehaviour
        void LateUpdate()
        {
            #region Hide
            if (this.WillHide)
            {
                ++this.HideFrame;
                // On the second LateUpdate the hide request is used up either way. The indicator
                // is hidden only if both flags are clear, and otherwise it keeps rendering.
                if (2 <= this.HideFrame)
                {
                    if ((false == IsOne) && (false == IsTwo))
                    {
                        Hide();
                        // Advances the emblem index, so the next show starts with the following
                        // emblem.
                        StopEmblem();
                        BroadcastTunnel<int, bool>.Notify(SCREEN_LOCK, false);
                    }
                    else
                    {
                        // 렌더링유지
                    }

                    this.WillHide = false;
                    this.HideFrame = 0;
                }
            }
            else if (0 != this.HideFrame)
            {
                this.HideFrame = 0;
            }
            #endregion

            #region SmootDatha Update
            if (IsVisibled)
            {
                // StartTime is reset at each state change, so delta measures time spent in the
                // current state.
                var delta = Time.time - StartTime;
                switch (RenderState)
                {
                    case RENDER.Wait:
                        // Once the wait ends, the indicator goes to FadeIn, or straight to Render
                        // when FadeInTime is zero or less.
                        if (WaitTime <= delta)
                        {
                            StartTime = Time.time;
                            if (0f < FadeInTime)
                            {
                                RenderState = RENDER.FadeIn;

                                SetAlpha(0f);
                            }
                            else
                            {
                                RenderState = RENDER.Render;

                                SetAlpha(1f);
                            }
                        }
                        else
                        {
                            HideAlpha();
                        }
                        break;

                    case RENDER.FadeIn:
                        if (FadeInTime <= delta)
                        {
                            StartTime = Time.time;
                            RenderState = RENDER.Render;

                            SetAlpha(1f);
                        }
                        else
                        {
                            // For example, with FadeInTime 0.5 and delta 0.25, weight is 0.5,
                            // putting the circle halfway between its start alpha and 1.
                            var weight = delta / FadeInTime;
                            SetAlpha(weight);
                        }
                        break;
                }
            }
            #endregion
        }
        #endregion


        /// <summary>
        /// Coroutine that creates or reuses a child named "lic_" plus the index for each
        /// EmblemInfo, cloned from the lic_base template, and starts loading its texture. Each
        /// frame it drops finished loads until none remain, then calls SetupEmblems.
        /// </summary>
        public static IEnumerator OnLoadEmblems(CancellableSignal signal, List<EmblemInfo> orderList)
        {
            var wfef = new WaitForEndOfFrame();
            var self = Instance;
            
            // 기본 요소 + 인덱스 이름 구축.
            var strBuilder = new StringBuilder("lic_", 128);
            // Length of the "lic_" prefix, used to cut the builder back after each index is
            // appended.
            var intPrefixLength = strBuilder.Length;

            // 프리팹
            var tranPrefab = self.transform.FindChild("lic_base");
            var goPrefab = tranPrefab.gameObject;

            // 로딩된 항목
            var loadList = new LinkedList<WWWFile.Result>();
            foreach (var ei in orderList)
            {
                // 네이밍
                var name = strBuilder.Append(ei.index).ToString();
                // Truncates back to "lic_" so the next name is built from the prefix again.
                strBuilder.Length = intPrefixLength;

                // 이미 생성됐다면 재사용. 아니면 신규 생성.
                var trans = self.transform.FindChild(name);
                // A child left from an earlier run is reused, so calling this again does not
                // duplicate emblems.
                GameObject go = (null != trans) ? trans.gameObject : MonoBehaviour.Instantiate( goPrefab );
                var tran = go.transform;
                tran.name = name;
                tran.parent = self.transform;
                // Copies the template's local transform so that every emblem sits where lic_base
                // does.
                tran.localPosition = tranPrefab.localPosition;
                tran.localScale = tranPrefab.localScale;
                tran.localRotation = tranPrefab.localRotation;
                var tranImage = tran.FindChild("lic_img");
                // The texture load is cached and marked not to be destroyed, and its result is
                // queued for polling.
                var texImg = tranImage.GetComponent<UITexture>();

                // 텍스처 비동기 로딩
                loadList.AddLast( texImg.SetTexture(ei.DownloadPath, isCache:true, isMarkingDontDestroyTexure:true, onReady:null) );
            }

            // 로딩 상태 확인
            while (true)
            {
                // Waits a frame before each check, so an empty order list still ends after one
                // frame.
                yield return wfef;

                var node = loadList.First;
                if (null == node)
                {
                    break;
                }

                while (null != node)
                {
                    var ret = node.Value;
                    // Finished loads are dropped whether or not they succeeded.
                    if (ret.Value.IsDone)
                    {
                        if (false == ret.Value.IsSucceed)
                        {
                        }

                        var deleteNode = node;
                        // The next node is taken before Remove, because a removed LinkedList node
                        // no longer links to its neighbours.
                        node = node.Next;
                        loadList.Remove(deleteNode);
                    }
                    else
                    {
                        node = node.Next;
                    }
                }
            }
            yield return wfef;

            // Runs only after every load has finished, so the emblem list is rebuilt from the
            // complete set of children.
            self.SetupEmblems();
            yield return wfef;
        }

        /// <summary>
        /// Counts the children lic_0, lic_1 and so on up to the first missing number, then rebuilds
        /// Emblems from them. For example, with lic_0, lic_1 and lic_3, only two emblems are found.
        /// </summary>
        public void SetupEmblems()
        {
            var strBuilder = new StringBuilder("lic_", 128);
            var intPrefixLength = strBuilder.Length;
            // Leaves an empty array when no lic_0 child exists.
            this.Emblems = new EmblemUnit[0];
            var index = -1;
            Transform trans = null;
            do
            {
                ++index;
                trans = this.transform.FindChild( strBuilder.Append(index).ToString() );
                strBuilder.Length = intPrefixLength;
            } while (null != trans);

            // The first missing index equals the number of consecutive emblems found.
            var emblemCount = index;
            if (0 < emblemCount)
            {
                var myTran = this.transform;
                this.Emblems = new EmblemUnit[emblemCount];
                // Keeps the current index inside the rebuilt array if it shrank.
                if (EmblemIdx >= emblemCount)
                {
                    EmblemIdx = 0;
                }
                for (var i = 0; i < emblemCount; ++i)
                {
                    var element = this.Emblems[i] = new EmblemUnit();
                    element.e = new UICache( myTran.FindChild( strBuilder.Append(i).ToString() ) );
                    strBuilder.Length = intPrefixLength;
                    element.c = element.e.gameObject.GetComponent<UISpriteColor>();
                }
            }
        }
    }
}
