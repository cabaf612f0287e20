using System;
using System.Collections.Generic;

namespace com.quaretra.superstar.client.storage {

	/// <summary>
	/// Static in-memory table of one row type, keyed by K and kept in the order the rows were opened.
	/// Open replaces the table; the table is closed when its dispose tag is disposed (DisposeMap).
	/// </summary>
	public sealed class Storage<K,V> : IDisposable {

		public delegate K GetKeyCallback ( V value );

		static Storage<K,V>	Current;

		readonly LinkedList<KeyValuePair<K,V>>				List	= new LinkedList<KeyValuePair<K,V>>();
		readonly Dictionary<K,LinkedListNode<KeyValuePair<K,V>>>	Map		= new Dictionary<K,LinkedListNode<KeyValuePair<K,V>>>();
		readonly string		Tag;

		Storage ( string tag ) { Tag = tag; }

		/// <summary>Replaces the table with the rows of items (null opens it empty); a duplicate key throws.</summary>
		public static void Open ( V[] items , GetKeyCallback getKey , string disposeTag ) {
			Close ();
			var storage	= new Storage<K,V> ( disposeTag );
			if ( null != items ) {
				foreach ( var item in items ) {
					var node	= new LinkedListNode<KeyValuePair<K,V>> ( new KeyValuePair<K,V> ( getKey ( item ) , item ) );
					storage.Map.Add ( node.Value.Key , node );
					storage.List.AddLast ( node );
				}
			}
			Current		= storage;
			DisposeMap.AddObject ( disposeTag , storage );
		}

		public static void Close () {
			var storage	= Current;
			if ( null != storage ) {
				DisposeMap.RemoveObject ( storage.Tag , storage );
				storage.Dispose ();
			}
		}

		public void Dispose () {
			if ( Current == this ) { Current = null; }
		}

		public static bool	IsOpened	{ get { return null != Current; } }
		public static int	Count		{ get { return null != Current ? Current.Map.Count : 0; } }
		public static LinkedListNode<KeyValuePair<K,V>>	First	{ get { return null != Current ? Current.List.First : null; } }

		public static IEnumerable<KeyValuePair<K,V>> KeyValues {
			get { return null != Current ? Current.List : (IEnumerable<KeyValuePair<K,V>>)Array.Empty<KeyValuePair<K,V>> (); }
		}

		public static IEnumerable<V> Values {
			get { foreach ( var pair in KeyValues ) { yield return pair.Value; } }
		}

		public static V Find ( K key ) {
			LinkedListNode<KeyValuePair<K,V>> node;
			return ( null != Current && Current.Map.TryGetValue ( key , out node ) ) ? node.Value.Value : default(V);
		}

		public static bool Contains ( K key ) {
			return null != Current && Current.Map.ContainsKey ( key );
		}

		/// <summary>Adds a row to the open table, or replaces the row already under that key.</summary>
		public static void Add ( K key , V value ) {
			var pair	= new KeyValuePair<K,V> ( key , value );
			LinkedListNode<KeyValuePair<K,V>> node;
			if ( Current.Map.TryGetValue ( key , out node ) ) { node.Value = pair; }
			else { Current.Map.Add ( key , Current.List.AddLast ( pair ) ); }
		}
	}
}
