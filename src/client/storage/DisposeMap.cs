/*
 * Static registry that groups disposable objects under string tags so they can be released
 * together. AddObject appends to a per-tag linked list and creates the list on first use.
 * RemoveObject unregisters an object without disposing it. DisposeAll and DisposeAllByTag detach
 * the entries from the map before calling Dispose on each one.
 */
using System;
using System.Collections.Generic;

namespace com.quaretra.superstar.client.storage {

	public static class DisposeMap {

		static Dictionary<string,LinkedList<IDisposable>>	Map		= new Dictionary<string, LinkedList<IDisposable>>();

		public static void AddObject ( string tag , IDisposable itf )   {
			LinkedList<IDisposable> list;
			// The same object may be added more than once; RemoveObject drops only the first
			// matching node.
			if ( false == Map.TryGetValue ( tag , out list ) ) {
				list = new LinkedList<IDisposable> ();
				Map.Add ( tag , list );
			}
			list.AddLast ( itf );
		}

		/// <summary>
		/// Returns false when the tag is unknown or the object is not in that tag's list; an
		/// emptied list stays in the map.
		/// </summary>
		public static bool RemoveObject ( string tag , IDisposable itf )   {
			LinkedList<IDisposable> list;
			if ( Map.TryGetValue ( tag , out list ) ) {
				var node	= list.Find ( itf );
				if ( null != node ) {
					list.Remove ( node );
					return true;
				}
			}
			return false;
		}

		public static void DisposeAll () {
			var currentMap	= Map;
			// A fresh map is swapped in first, so any AddObject call made during a Dispose goes to
			// the new map rather than the lists being iterated.
			Reset ();
			foreach ( var pair in currentMap ) {
				foreach ( var itf in pair.Value ) {
					itf.Dispose ();
				}
			}
			currentMap.Clear ();
		}

		public static bool DisposeAllByTag ( string tag ) {
			LinkedList<IDisposable> list;
			if ( Map.TryGetValue ( tag , out list ) ) {
				// The tag is removed before disposing, so re-adding this tag during disposal
				// starts a new list instead of changing the one being enumerated.
				Map.Remove ( tag );
				foreach ( var itf in list ) {
					itf.Dispose ();
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Drops all entries without disposing them.
		/// </summary>
		public static void Reset () {
			Map		= new Dictionary<string, LinkedList<IDisposable>>();
		}

	}
}
