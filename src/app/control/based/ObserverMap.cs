using System;
using System.Collections.Generic;

namespace com.quaretra.superstar.app.control.based {
    /// <summary>
    /// 타입 알림
    /// </summary>
    public static class ObserverMap {
        /// <summary>
        /// 클래스명
        /// </summary>
        private const String CLASSNAME = "ObserverMap";

        /// <summary>
        /// Keys the music selection registers; apart from the Define.VIEW_EVENT values.
        /// </summary>
        public static class TYPE {
            public const int USER_INVENTORY_CHANGE_CARD_INFO = 601;
            public const int USER_INVENTORY_CHANGE_CARD_AWAKEN = 602;
            public const int USER_INVENTORY_CHANGE_THEME_INFO = 603;
            public const int UPDATE_SELECT_MUSIC_SLOT = 604;
            public const int SENSE_SPRITE_LOAD_DONE = 605;
            public const int UPDATE_RESULT_DATA = 606;
            public const int UPDATE_SIMPLE_LIVE_RESULT_DATA = 607;
            public const int UPDATE_EXTRA_RESOURCE_BY_MUSIC_RESULT = 608;
            public const int UPDATE_SIMPLE_LIVE_EXTRA_RESOURCE_BY_MUSIC_RESULT = 609;
        }

        /// <summary>
        /// (타입, 액션) Map 테이블
        /// </summary>
        public static Dictionary<int, LinkedList<Action<int, Object>>> Map { get; private set; }

        /// <summary>
        /// Map 초기화
        /// </summary>
        public static void Open() {
            // Open replaces any existing map, so every registration made before a second Open is
            // dropped.
            Map = new Dictionary<int, LinkedList<Action<int, Object>>>();
        }

        /// <summary>
        /// Map 정리
        /// </summary>
        public static void Close() {
            // After Close, every method here returns early or returns false and nothing is
            // notified until Open is called again.
            Map = null;
        }

        /// <summary>
        /// 플래그 상태 얻기
        /// </summary>
        public static bool IsOpened {
            get {
                return null != Map;
            }
        }

        /// <summary>
        /// 타입, 액션 등록
        /// </summary>
        public static void Regist(int type, Action<int, Object> action) {
            // Registering while the map is closed is silently ignored, not queued for a later
            // Open.
            if(IsOpened == false) {
                return;
            }



            LinkedList<Action<int, Object>> list;
            if(Map.TryGetValue(type, out list) == false) {
                list = new LinkedList<Action<int, Object>>();
                Map.Add(type, list);
            }

            // Null entries found during the walk are removed in passing, so the list is cleaned on
            // every pass.
            for(var node = list.First; null != node; ) {
                var action2 = node.Value;
                if(null == action2) {
                    // The next node is taken before the remove, because a removed node no longer
                    // links onward.
                    var node2 = node;
                    node = node.Next;
                    list.Remove(node2);
                    continue;
                }
                else
                if(action2 == action) {
                    // Registering the same action twice for one type is treated as a programming
                    // error and throws.
                    throw new Exception("DUPLICATE:" + type + ", action:" + action);
                }

                node = node.Next;
            }

            // Actions are kept in registration order, and NotifyObservers calls them in that
            // order.
            list.AddLast(action);
        }

        /// <summary>
        /// 타입, 액션 삭제
        /// </summary>
        public static void Unregist(int type, Action<int, Object> action) {
            if(IsOpened == false) {
                return;
            }



            LinkedList<Action<int, Object>> list;
            // An unknown type is a no-op, so unregistering twice is harmless.
            if(Map.TryGetValue(type, out list) == false) {
                return;
            }

            for(var node = list.First; null != node; ) {
                var action2 = node.Value;
                if(null == action2) {
                    var node2 = node;
                    node = node.Next;
                    list.Remove(node2);
                    continue;
                }
                else
                if(action2 == action) {
                    list.Remove(node);
                    // An empty list is removed so that the map holds only types that have
                    // observers.
                    if(0 == list.Count) {
                        Map.Remove(type);
                    }

                    // Only the first match is removed; this relies on Regist refusing duplicates.
                    return;
                }

                node = node.Next;
            }
        }

        /// <summary>
        /// 타입에 대한 모든 타입, 액션 삭제
        /// </summary>
        public static bool UnregistAllByType(int type) {
            if(IsOpened == false) {
                return false;
            }


            // Returns false when the map is closed or the type had no observers.
            return Map.Remove(type);
        }

        /// <summary>
        /// 모든 타입, 액션 삭제
        /// </summary>
        public static void UnregistAll() {
            if(IsOpened == false) {
                return;
            }


            Map.Clear();
        }

        /// <summary>
        /// 타입에 대한 모든 액션 호출
        /// </summary>
        public static void NotifyObservers(int type, Object arg = null) {
            if(IsOpened == false) {
                return;
            }



            LinkedList<Action<int, Object>> list;
            if(Map.TryGetValue(type, out list) == false) {
                return;
            }

            // The next node is read after the callback runs (or before it, when the callback removes
            // its own node), so an action that unregisters another action during notify can change
            // what follows.
            for(var node = list.First; null != node; ) {
                var action2 = node.Value;
                if(null == action2) {
                    var node2 = node;
                    node = node.Next;
                    list.Remove(node2);
                    continue;
                }

                // An exception thrown by an observer stops the loop, and the later observers for
                // this type are not called.
                var next = node.Next;
                action2(type, arg);

                node = (null != node.List) ? node.Next : next;
            }
        }

        /// <summary>
        /// 타입 목록에 대한 모든 액션 호출
        /// </summary>
        public static void NotifyObserversMultiple(int[] types, Object arg = null) {
            // A null types array throws here, since only NotifyObservers checks whether the map is
            // open.
            for(int i = 0; i < types.Length; ++i) {
                NotifyObservers(types[i], arg);
            }
        }
    }
} // com.quaretra.superstar.app.control.based
