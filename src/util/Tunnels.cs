using System;
using System.Collections.Generic;
using com.quaretra.superstar.app;

/// <summary>Broadcast by key: every listener registered for a key gets each value notified for it.</summary>
public static class BroadcastTunnel<K, V>
{
	static readonly Dictionary<K, List<Action<V>>> map = new Dictionary<K, List<Action<V>>>();

	public static void Regist(K key, Action<V> listener)
	{
		List<Action<V>> list;
		if (!map.TryGetValue(key, out list)) map.Add(key, list = new List<Action<V>>());
		if (!list.Contains(listener)) list.Add(listener);
	}

	public static void Unregist(K key, Action<V> listener)
	{
		List<Action<V>> list;
		if (map.TryGetValue(key, out list)) list.Remove(listener);
	}

	// Calls the listeners in registration order; a key nobody listens to is ignored.
	public static void Notify(K key, V value)
	{
		List<Action<V>> list;
		if (map.TryGetValue(key, out list))
			foreach (var listener in list.ToArray()) listener(value);
	}
}

/// <summary>One handler per key: Regist replaces the key's handler, Notify calls it.</summary>
public static class EventTunnel<K, V>
{
	static readonly Dictionary<K, Action<V>> map = new Dictionary<K, Action<V>>();

	public static void Regist(K key, Action<V> handler) { map[key] = handler; }

	public static void Unregist(K key) { map.Remove(key); }

	// A key without a handler is ignored.
	public static void Notify(K key, V value)
	{
		Action<V> handler;
		if (map.TryGetValue(key, out handler) && handler != null) handler(value);
	}
}

/// <summary>ObserverMap keys for user-info updates.</summary>
public static class ObserverTable
{
	/// <summary>LeagueWeeklyControl.GetRank notifies League (219) then Emblem (218) once new standings are in.</summary>
	public enum Event
	{
		user_info_update = (int)Define.VIEW_EVENT.League,
		user_inventory_update = (int)Define.VIEW_EVENT.Emblem,
	}
}

/// <summary>ObserverMap keys for currency spent, the keys PromotionControl counts consumption by.</summary>
public static class ObservePattern
{
	public const int Diamond = (int)Define.VIEW_EVENT.EventConsumeDiamond;
	public const int RhythmPoint = (int)Define.VIEW_EVENT.EventConsumeRhythmPoint;
}
