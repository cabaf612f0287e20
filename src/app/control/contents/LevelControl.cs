/*
 * Caches level definitions by code and builds an ascending table of cumulative experience
 * thresholds, which GetLevel walks to turn total experience into a level. Open fills both, and
 * Close clears both.
 */
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.storage;
using System.Collections.Generic;

namespace com.quaretra.superstar.app.control.contents
{
	public class LevelControl
	{
		const string CLASSNAME = "LevelControl";

		public static short MaxLevel = 99;
		static int[] AccrueExpTable;

		public static bool IsOpened { get; private set; }

		public static void Open()
		{
			Close();
			IsOpened = true;

			var count = Storage<short, LevelData>.Count;

			Map = new Dictionary<short, Data>(count);
			var staticAccrueList = new List<int>(count);
			foreach (var kv in Storage<short, LevelData>.KeyValues)
			{
				var control = new Data(kv.Value);
				Map.Add(kv.Key, control);
				staticAccrueList.Add(control.AccrueExp);
			}
			// Sorting makes the table ascending whatever order storage yields, which GetLevel's
			// early stop relies on.
			staticAccrueList.Sort((l, r) => l < r ? -1 : l > r ? 1 : 0);
			AccrueExpTable = staticAccrueList.ToArray();
		}

		public static void Close()
		{
			if (IsOpened)
			{
				IsOpened = false;
				Map = null;
				AccrueExpTable = null;
			}
		}

		public static Dictionary<short, Data> Map { get; private set; }

		public static Data Find(short code)
		{
			Data res;
			// Must only be called while open, because Map is null otherwise.
			if (Map.TryGetValue(code, out res))
				return res;
			return null;
		}

		/// <summary>
		/// Starts at 1 and steps up while the next threshold is strictly below exp, capped at the
		/// table length; it returns 1 when closed. With thresholds 0, 100 and 300, exp 150 gives 2,
		/// exp 100 gives 1, and exp 500 gives 3.
		/// </summary>
		public static short GetLevel(int exp)
		{
			short levelResult = 1;

			if (IsOpened)
			{
				while (levelResult < AccrueExpTable.Length && AccrueExpTable[levelResult] < exp)
				{
					levelResult++;
				}
			}

			return levelResult;
		}

		public class Data
		{
			LevelData Asset;

			public Data(LevelData asset)
			{
				this.Asset = asset;
			}

			public short Code
			{
				get { return this.Asset.code; }
			}

			public int Exp
			{
				get { return this.Asset.exp; }
			}

			public int AccrueExp
			{
				get { return this.Asset.accrueExp; }
			}

			public float ScoreBonus
			{
				get { return this.Asset.scoreBonus; }
			}

			public float RpBonus
			{
				get { return this.Asset.rpBonus; }
			}

			/// <summary>
			/// Turns the stored fraction into a percent; for example, 0.15 becomes 15.
			/// </summary>
			public float ScoreBonusPercent
			{
				get { return this.ScoreBonus * 100f; }
			}

			public float RpBonusPercent
			{
				get { return this.RpBonus * 100f; }
			}
		}
	}
}
