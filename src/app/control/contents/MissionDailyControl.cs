/*
 * Loads daily mission definitions from storage into a static map keyed by code, wrapping each in
 * Data that exposes its code, target value, type and reward item. Find returns null while closed
 * or for unknown codes.
 */
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;
using System.Collections.Generic;

namespace com.quaretra.superstar.app.control.contents
{
	public class MissionDailyControl
	{
		const string CLASSNAME = "MissionDailyControl";

		public static Dictionary<short, Data> Map { get; private set; }

		public static bool IsOpened { get; private set; }

		public static void Open()
		{
			Close();
			IsOpened = true;

			var count = Storage<short, MissionDailyData>.Count;
			Map = new Dictionary<short, Data>(count);

			foreach (var kv in Storage<short, MissionDailyData>.KeyValues)
			{
				var control = new Data(kv.Value);
				Map.Add(kv.Key, control);
			}
		}

		public static Data Find(short code)
		{
			Data res;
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
			MissionDailyData Raw;

			public Data(MissionDailyData raw)
			{
				this.Raw = raw;
				// The reward is built from the raw icon type, icon and quantity and kept only if
				// PackageItem reports it valid. Otherwise Item stays null, so callers must check
				// it.
				var item = new PackageItem(raw.iconType, raw.icon, raw.quantity);
				if (item.IsValid)
					Item = item;
			}

			public short Code
			{
				get { return this.Raw.code; }
			}

			public int Value
			{
				get { return this.Raw.value; }
			}

			public MissionDailyType Type
			{
				get { return this.Raw.type; }
			}

			public PackageItem Item { get; private set; }
		}
	}
}
