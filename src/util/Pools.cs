using System;
using System.Collections.Generic;

/// <summary>A linked list that keeps removed nodes and reuses them, so adding does not allocate.</summary>
public sealed class CachedList<T>
{
	readonly LinkedList<T> list = new LinkedList<T>();
	readonly Stack<LinkedListNode<T>> free = new Stack<LinkedListNode<T>>();

	public CachedList(int capacity)
	{
		for (int i = 0; i < capacity; ++i) free.Push(new LinkedListNode<T>(default(T)));
	}

	public int Count { get { return list.Count; } }
	public LinkedListNode<T> First { get { return list.First; } }

	public LinkedListNode<T> AddLast(T value)
	{
		var node = free.Count > 0 ? free.Pop() : new LinkedListNode<T>(value);
		node.Value = value;
		list.AddLast(node);
		return node;
	}

	public void Remove(LinkedListNode<T> node)
	{
		list.Remove(node);
		node.Value = default(T);
		free.Push(node);
	}

	public void Clear()
	{
		while (list.First != null) Remove(list.First);
	}
}

/// <summary>A fixed number of reusable objects: items 0..Count-1 are in use, the rest wait for Alloc.</summary>
public sealed class FixedPool<T> where T : class
{
	readonly T[] items;
	readonly Func<int, T> create;

	// prepared: How many objects are made up front; the rest are made on first Alloc.
	public FixedPool(int capacity, int prepared, Func<int, T> create)
	{
		items = new T[capacity];
		this.create = create;
		for (int i = 0; i < prepared && i < capacity; ++i) items[i] = create(i);
	}

	public int Count { get; private set; }
	public int FreeCount { get { return items.Length - Count; } }

	public T this[int index]
	{
		get
		{
			if ((uint)index >= (uint)Count) throw new IndexOutOfRangeException();
			return items[index];
		}
	}

	// Takes an unused object; throws when none is free.
	public T Alloc()
	{
		if (Count == items.Length) throw new InvalidOperationException("FixedPool is full");
		if (items[Count] == null) items[Count] = create(Count);
		return items[Count++];
	}

	// Returns the object at index to the pool; the later items move up by one.
	public void RemoveAt(int index)
	{
		var item = this[index];
		Array.Copy(items, index + 1, items, index, Count - index - 1);
		items[--Count] = item;
	}
}

/// <summary>A reference-counted cache: entries in use sit in Foreground, released ones in Background until evicted.</summary>
public sealed class PoolDictionary<K, V>
{
	public sealed class RefData
	{
		public K Key { get; internal set; }
		public V Value { get; internal set; }
		public long Weight { get; internal set; }
		public int RefCount { get; internal set; }
		internal LinkedListNode<RefData> Node;
	}

	readonly Dictionary<K, RefData> map = new Dictionary<K, RefData>();

	public Dictionary<K, RefData> Foreground { get; } = new Dictionary<K, RefData>();
	public LinkedList<RefData> Background { get; } = new LinkedList<RefData>();
	public int Capacity { get; set; }
	public long WeightCapacity { get; set; }
	public long WeightCurrent { get; private set; }
	public int Count { get { return map.Count; } }
	// Entries in use.
	public int CommitCount { get { return Foreground.Count; } }

	public PoolDictionary(int capacity, long weightCapacity)
	{
		Capacity = capacity;
		WeightCapacity = weightCapacity;
	}

	// Adds (or replaces) an entry in use with RefCount 1.
	public void Add(K key, V value, long weight)
	{
		Remove(key);
		var data = new RefData { Key = key, Value = value, Weight = weight, RefCount = 1 };
		map.Add(key, data);
		Foreground.Add(key, data);
		WeightCurrent += weight;
		Trim();
	}

	// The entry's value with a reference taken (RefCount + 1), or default when the key is missing.
	public V Get(K key)
	{
		RefData data;
		if (!map.TryGetValue(key, out data)) return default(V);
		if (data.RefCount++ == 0)
		{
			Background.Remove(data.Node);
			data.Node = null;
			Foreground.Add(key, data);
		}
		return data.Value;
	}

	// Drops a reference; at 0 the entry moves to the newest end of Background.
	public void Release(K key)
	{
		RefData data;
		if (!map.TryGetValue(key, out data) || data.RefCount == 0) return;
		if (--data.RefCount == 0)
		{
			Foreground.Remove(key);
			data.Node = Background.AddLast(data);
			Trim();
		}
	}

	public bool Remove(K key)
	{
		RefData data;
		if (!map.TryGetValue(key, out data)) return false;
		map.Remove(key);
		if (data.Node != null) Background.Remove(data.Node); else Foreground.Remove(key);
		WeightCurrent -= data.Weight;
		return true;
	}

	// Drops every entry nobody references.
	public void RemoveUnused()
	{
		while (Background.First != null) Remove(Background.First.Value.Key);
	}

	// Drops every entry, in use or not.
	public void Clear()
	{
		foreach (var key in new List<K>(map.Keys)) Remove(key);
	}

	void Trim()
	{
		while (Background.First != null && (map.Count > Capacity || WeightCurrent > WeightCapacity))
			Remove(Background.First.Value.Key);
	}
}
