/*
 * Loads weekly league reward definitions from storage into a static map keyed by code, exposing
 * each as a read-only Data wrapper over its asset's class, grade, quantity and item category. Open
 * discards any previous map and rebuilds it, and Close drops it. Find returns null both while
 * closed and for unknown codes, so callers must check the result.
 */
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;
using System.Collections.Generic;
using UnityEngine;

namespace com.quaretra.superstar.app.control.contents
{
	public class LeagueWeeklyRewardControl
	{
		const string CLASSNAME = "LeagueWeeklyRewardControl";

		public static Dictionary<short, Data> Map { get; private set; }

		public static bool IsOpened { get; private set; }

		public static void Open()
		{
			Close();
			IsOpened = true;

			var count = Storage<short, LeagueWeeklyRewardData>.Count;
			Map = new Dictionary<short, Data>(count);

			foreach (var kv in Storage<short, LeagueWeeklyRewardData>.KeyValues)
			{
				var control = new Data(kv.Value);
				Map.Add(kv.Key, control);
			}
		}

		public static Data Find(short code)
		{
			Data res;
			// IsOpened is tested first because Map is null whenever the control is closed.
			if (IsOpened && Map.TryGetValue(code, out res))
				return res;
			return null;
		}

		public static void Close()
		{
			if (IsOpened)
			{
				IsOpened = false;
				Map = null;
			}
		}

		public class Data
		{
			LeagueWeeklyRewardData Asset;

			public Data(LeagueWeeklyRewardData asset)
			{
				this.Asset = asset;
			}

			public short Code
			{
				get { return this.Asset.code; }
			}

			public LeagueWeeklyClass LeagueClass
			{
				get { return this.Asset.leagueClass; }
			}

			public int Grade
			{
				get { return this.Asset.grade; }
			}

			public int Quantity
			{
				get { return this.Asset.quantity; }
			}

			public ItemCategory ItemType
			{
				get { return this.Asset.itemCategory; }
			}
		}
	}
}
