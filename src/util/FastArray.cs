namespace System.Collections.Generic
{
	/// <summary>A growable array: items 0..Count-1 are in use, the indexer reaches them by ref.</summary>
	public class FastArray<T> : IEnumerable<T>
	{
		protected T[] items;
		public int Count { get; protected set; }
		public int Capacity { get { return items.Length; } }

		// count items (default values) are in use from the start, e.g. a table filled by index.
		public FastArray(int capacity, int count = 0)
		{
			items = new T[Math.Max(capacity, count)];
			Count = count;
		}

		// Starts with a copy of source.
		public FastArray(int capacity, T[] source) : this(capacity, source.Length)
		{
			Array.Copy(source, items, source.Length);
		}

		public ref T this[int index]
		{
			get
			{
				if ((uint)index >= (uint)Count) throw new IndexOutOfRangeException();
				return ref items[index];
			}
		}

		// The items in use, in order.
		public ArraySegment<T> Pool { get { return new ArraySegment<T>(items, 0, Count); } }

		public void Add(T item)
		{
			if (Count == items.Length) Array.Resize(ref items, Math.Max(4, items.Length * 2));
			items[Count++] = item;
		}

		public bool Remove(T item)
		{
			int index = Array.IndexOf(items, item, 0, Count);
			if (index < 0) return false;
			RemoveAt(index);
			return true;
		}

		public void RemoveAt(int index)
		{
			if ((uint)index >= (uint)Count) throw new IndexOutOfRangeException();
			Array.Copy(items, index + 1, items, index, --Count - index);
			items[Count] = default(T);
		}

		public bool Contains(T item) { return Array.IndexOf(items, item, 0, Count) >= 0; }

		public void Clear()
		{
			Array.Clear(items, 0, Count);
			Count = 0;
		}

		// Sets Count, growing the capacity when needed; new slots hold default values.
		public void Resize(int count)
		{
			if (count > items.Length) Array.Resize(ref items, count);
			else if (count < Count) Array.Clear(items, count, Count - count);
			Count = count;
		}

		// A new array of length items from start.
		public T[] Trim(int start, int length)
		{
			var ret = new T[length];
			Array.Copy(items, start, ret, 0, length);
			return ret;
		}

		public T[] ToArray() { return Trim(0, Count); }

		public void Sort(Comparison<T> comparison) { Array.Sort(items, 0, Count, Comparer<T>.Create(comparison)); }

		public IEnumerator<T> GetEnumerator()
		{
			for (int i = 0; i < Count; ++i) yield return items[i];
		}

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	/// <summary>FastArray for value types, whose items are changed in place through the indexer.</summary>
	public class FastValueArray<T> : FastArray<T> where T : struct
	{
		public FastValueArray(int capacity, int count = 0) : base(capacity, count) { }
	}
}
