/*
 * Base MonoBehaviour for UI views that keeps two lazily created registries: integer-keyed event
 * callbacks, and lists of child views grouped by a string tag. Both dictionaries are created on
 * the first add and set back to null when they become empty, so every reader checks for null
 * first. Enumeration skips entries whose Unity object is null or destroyed (the implicit bool
 * test) but leaves them in place; UpdateRemovedViews prunes them. Queries with withHierarchy
 * recurse into each child's own ViewMap, and IsDoneHierarchy uses that to poll every IWaitable
 * descendant.
 */
using com.quaretra.superstar.client;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
    public class View : UnityEngine.MonoBehaviour, IEnumerable
    {
        public static readonly string ProfilePath = "Prefabs/Common/Profile";
        public static readonly string SmallCardObjectPath = "Prefabs/Card/SmallCardObject";
        public static readonly string LargeCardObjectPath = "Prefabs/Card/LargeCardObject";
        public static readonly string NormalCardPackObjectPath = "Prefabs/CardPack/cardpack_normal";
        public static readonly string PremiumCardPackObjectPath = "Prefabs/CardPack/cardpack_premium";
        public static readonly string GroupObjectPath = "Prefabs/Scene_Inventory/group_object";
        public static readonly string MaterialObjectPath = "Prefabs/Scene_Inventory/material_object";
        public static readonly string CardInfoAbilityPath = "Prefabs/Common/card_info_ability";
        public static readonly string CardInfoThemePath = "Prefabs/Common/card_info_theme";
        public static readonly string MusicObjectPath = "Prefabs/Common/music_object";
        public static readonly string SelectMusicObjectPath = "Prefabs/Scene_SelectMusic/select_music_object";
        public static readonly string SelectMusicHeaderPath = "Prefabs/Scene_SelectMusic/select_music_header";
        public static readonly string SelectMusicRewardPath = "Prefabs/Scene_SelectMusic/select_music_reward";
        public static readonly string ResultObjectPath = "Prefabs/Scene_Result/result_object";
        public static readonly string ResultMusicObjectPath = "Prefabs/Scene_Result/result_music_object";
        public static readonly string ParticleWhitePath = "Prefabs/Effect/particle_white";
        public static readonly string ParticleYellowPath = "Prefabs/Effect/particle_yellow";
        public static readonly string ShopCashItemPath = "Prefabs/Popup_Shop/CashItem";
        public static readonly string ShopGoldItemPath = "Prefabs/Popup_Shop/GoldItem";
        public static readonly string ShopTicketItemPath = "Prefabs/Popup_Shop/TicketItem";
        public static readonly string ShopCardpackItemPath = "Prefabs/Popup_Shop/CardPackItem";
        public static readonly string ShopInvenExpandItemPath = "Prefabs/Popup_Shop/InvenExpandItem";
        public static readonly string ShopMonthlyFreeItemPath = "Prefabs/Popup_Shop/MonthlyFeeItem";
        public static readonly string ShopPackageItemPath = "Prefabs/Popup_Shop/PackageItem";
        public static readonly string FandomMemberObjectPath = "Prefabs/Common/fandom_member_object";
        public static readonly string FandomJoinObjectPath = "Prefabs/Common/fandom_join_member_object";
        public static readonly string FandomChangeMasterObjectPath = "Prefabs/Common/fandom_change_master_object";
        public static readonly string EventMenuObject = "Prefabs/Scene_Event/event_menu_object";
        public static readonly string EventStepObject = "Prefabs/Scene_Event/event_step_object";
        public static readonly string RankingObjectPath = "Prefabs/Common/ranking_object";
        Transform CachedTransform_;
        /// <summary>
        /// Caches transform on first access; the comparison uses UnityEngine.Object equality, so a
        /// destroyed cached Transform also counts as missing and is read again.
        /// </summary>
        public Transform CachedTransform
        {
            get
            {
                if (null == CachedTransform_)
                {
                    CachedTransform_ = transform;
                }
                return CachedTransform_;
            }
        }

        /////////////////////////////////////////////////////
        // Event

        public Dictionary<int, Action<int, GameObject>> Events { get; set; }

        /// <summary>
        /// Calls the callback registered for key with the key and the optional GameObject; a
        /// missing dictionary, an unknown key or a stored null callback does nothing.
        /// </summary>
        public void DoEvent(int key, GameObject go = null)
        {
            Action<int, GameObject> action;
            if (null != Events && Events.TryGetValue(key, out action) && null != action)
            {
                action(key, go);
            }
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when key is already registered, so replacing a
        /// callback needs RemoveEvent first. A null action can be stored, and DoEvent then skips
        /// it.
        /// </summary>
        public void AddEvent(int key, Action<int, GameObject> action)
        {
            if (null == Events)
            {
                Events = new Dictionary<int, Action<int, GameObject>>();
            }
            Events.Add(key, action);
        }

        /// <summary>
        /// Returns whether key was present; dropping the dictionary when its last entry goes keeps
        /// the null-means-no-events state that DoEvent and FindEvent test.
        /// </summary>
        public bool RemoveEvent(int key)
        {
            if (null == Events)
            {
                return false;
            }

            var result = Events.Remove(key);
            if (0 == Events.Count)
            {
                Events = null;
            }
            return result;
        }

        /// <summary>
        /// Returns null both for an unknown key and for a key whose stored callback is null.
        /// </summary>
        public Action<int, GameObject> FindEvent(int key)
        {
            if (null == Events)
            {
                return null;
            }

            Action<int, GameObject> result;
            if (Events.TryGetValue(key, out result))
            {
                return result;
            }

            return null;
        }

        /////////////////////////////////////////////////////
        // View

        public Dictionary<string, LinkedList<View>> ViewMap { get; private set; }

        /// <summary>
        /// Creates ViewMap and the tag's list on demand; only the add methods call it, so lookups
        /// never create empty lists.
        /// </summary>
        LinkedList<View> OpenList(string tag)
        {
            if (null == ViewMap)
            {
                ViewMap = new Dictionary<string, LinkedList<View>>();
            }
            LinkedList<View> result;
            if (!ViewMap.TryGetValue(tag, out result))
            {
                result = new LinkedList<View>();
                ViewMap.Add(tag, result);
            }
            return result;
        }

        /// <summary>
        /// A null or destroyed view is ignored through Unity's bool conversion; the same view can
        /// be added repeatedly, under one tag or several.
        /// </summary>
        public void AddView(string tag, View view)
        {
            if (view)
            {
                var list = OpenList(tag);
                list.AddLast(view);
            }
        }

        /// <summary>
        /// The tag's list is opened before the loop, so it exists in ViewMap even when views yields
        /// no live view.
        /// </summary>
        public void AddViews(string tag, IEnumerable<View> views)
        {
            var list = OpenList(tag);
            foreach (var view in views)
            {
                if (view)
                {
                    list.AddLast(view);
                }
            }
        }

        /// <summary>
        /// LinkedList.Remove removes only the first matching node; when that leaves the list empty,
        /// the tag is dropped through RemoveViews, which may also set ViewMap to null.
        /// </summary>
        public bool RemoveView(string tag, View view)
        {
            if (null == ViewMap)
            {
                return false;
            }

            LinkedList<View> list;
            if (ViewMap.TryGetValue(tag, out list) && list.Remove(view))
            {
                if (0 == list.Count)
                {
                    RemoveViews(tag);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Drops every view under tag in one step and sets ViewMap to null once no tags remain.
        /// </summary>
        public bool RemoveViews(string tag)
        {
            if (null == ViewMap)
            {
                return false;
            }

            if (ViewMap.Remove(tag))
            {
                if (0 == ViewMap.Count)
                {
                    ViewMap = null;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the stored list itself, so changes made through it change this registry; it may
        /// still hold destroyed views until UpdateRemovedViews runs.
        /// </summary>
        public LinkedList<View> FindViews(string tag)
        {
            if (null == ViewMap)
            {
                return null;
            }

            LinkedList<View> result;
            if (ViewMap.TryGetValue(tag, out result))
            {
                return result;
            }
            return null;
        }

        /// <summary>
        /// Lets a View be used directly in foreach, yielding only its direct live children with no
        /// hierarchy.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            foreach (var view in Views())
            {
                yield return view;
            }
        }

        /// <summary>
        /// Pre-order depth-first walk: each live child is yielded before its descendants. For one
        /// tag holding A (which has child A1) then B, the order is A, A1, B. Order across tags
        /// follows the dictionary's enumeration order.
        /// </summary>
        public IEnumerable Views(bool withHierarchy = false)
        {
            if (null != ViewMap)
            {
                foreach (var list in ViewMap.Values)
                {
                    foreach (var view in list)
                    {
                        if (view)
                        {
                            yield return view;
                            if (withHierarchy)
                            {
                                foreach (var subView in view.Views(true))
                                {
                                    yield return subView;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The type test filters only what is yielded; the walk still descends through children
        /// that are not T, so a T nested under a non-T view is found when withHierarchy is true.
        /// </summary>
        public IEnumerable<T> Views<T>(bool withHierarchy = false) where T : class
        {
            if (null != ViewMap)
            {
                foreach (var list in ViewMap.Values)
                {
                    foreach (var view in list)
                    {
                        if (view)
                        {
                            if (view is T)
                            {
                                yield return view as T;
                            }
                            if (withHierarchy)
                            {
                                foreach (var subView in view.Views<T>(true))
                                {
                                    yield return subView;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With withHierarchy, first yields this level's views under tag, each followed by its own
        /// matches for tag, then searches beneath views of every other tag. The find == list test
        /// stops the tag's own list from being visited twice; when tag is absent here find is null
        /// and no list is skipped, so matches deeper down are still found.
        /// </summary>
        public IEnumerable<View> ViewsByTag(string tag, bool withHierarchy = false)
        {
            if (null != ViewMap)
            {
                LinkedList<View> find;
                if (ViewMap.TryGetValue(tag, out find))
                {
                    foreach (var view in find)
                    {
                        if (view)
                        {
                            yield return view;
                            if (withHierarchy)
                            {
                                foreach (var subView in view.ViewsByTag(tag, true))
                                {
                                    yield return subView;
                                }
                            }
                        }
                    }
                }
                if (withHierarchy)
                {
                    foreach (var list in ViewMap.Values)
                    {
                        if (find == list)
                        {
                            continue;
                        }
                        foreach (var view in list)
                        {
                            if (view)
                            {
                                foreach (var subView in view.ViewsByTag(tag, true))
                                {
                                    yield return subView;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same traversal as ViewsByTag, but only views that are T are yielded; views under tag
        /// that are not T are still searched for matching descendants.
        /// </summary>
        public IEnumerable<T> ViewsByTag<T>(string tag, bool withHierarchy = false) where T : class
        {
            if (null != ViewMap)
            {
                LinkedList<View> find;
                if (ViewMap.TryGetValue(tag, out find))
                {
                    foreach (var view in find)
                    {
                        if (view)
                        {
                            if (view is T)
                            {
                                yield return view as T;
                            }
                            if (withHierarchy)
                            {
                                foreach (var subView in view.ViewsByTag<T>(tag, true))
                                {
                                    yield return subView;
                                }
                            }
                        }
                    }
                }
                if (withHierarchy)
                {
                    foreach (var list in ViewMap.Values)
                    {
                        if (find == list)
                        {
                            continue;
                        }
                        foreach (var view in list)
                        {
                            if (view)
                            {
                                foreach (var subView in view.ViewsByTag<T>(tag, true))
                                {
                                    yield return subView;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes null or destroyed views and returns how many went, adding the counts from live
        /// descendants when withHierarchy is true. Nodes are unlinked while walking each list,
        /// which is allowed because only the LinkedList changes, not the dictionary being
        /// enumerated; emptied tags are queued and removed after the foreach, since removing a
        /// dictionary key during its enumeration throws.
        /// </summary>
        public int UpdateRemovedViews(bool withHierarchy = false)
        {
            if (null == ViewMap)
            {
                return 0;
            }

            var count = 0;
            LinkedList<string> emptyKeys = null;
            LinkedList<View> list;
            LinkedListNode<View> node, next;
            foreach (var pair in ViewMap)
            {
                list = pair.Value;
                node = list.First;
                while (null != node)
                {
                    var view = node.Value;
                    if (!view)
                    {
                        // Steps to the next node before unlinking the current one, because a
                        // removed node no longer links to its neighbours.
                        node = (next = node).Next;
                        list.Remove(next);
                        count++;
                        // A list's count reaches zero at most once during the walk, so each tag is
                        // queued at most once.
                        if (0 == list.Count)
                        {
                            if (null == emptyKeys)
                            {
                                emptyKeys = new LinkedList<string>();
                            }
                            emptyKeys.AddLast(pair.Key);
                        }
                    }
                    else
                    {
                        node = node.Next;
                        // Recursion happens only into live views; a destroyed view's own registry
                        // is never visited.
                        if (withHierarchy)
                        {
                            count += view.UpdateRemovedViews(true);
                        }
                    }
                }
            }
            if (null != emptyKeys)
            {
                foreach (var key in emptyKeys)
                {
                    ViewMap.Remove(key);
                }
                if (0 == ViewMap.Count)
                {
                    ViewMap = null;
                }
            }

            return count;
        }

        /// <summary>
        /// True when every live IWaitable registered anywhere below this view reports IsDone,
        /// including when there are none; it stops at the first unfinished one. This view itself is
        /// not checked.
        /// </summary>
        public bool IsDoneHierarchy
        {
            get
            {
                foreach (var waitable in Views<IWaitable>(true))
                {
                    if (!waitable.IsDone)
                    {
                        return false;
                    }
                }
                return true;
            }
        }
    }
}
