/*
 * Parses a JSON array into Item records with Newtonsoft.Json. Clear turns every item's isActive
 * off. Find scans in order and returns the first item whose slot matches, or null when Items is
 * null or nothing matches.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view.ingame {
	public class IngameLoadingGemData {

		public Item[] Items;

		public class Item {

			public short code;
			public int slot;
			public string icon;
			public int iconEffectType;
			public string[] resource;
			public int[] animation;

			public bool isActive;
		}

		public static IngameLoadingGemData Instance;

		public static IngameLoadingGemData Parse(string jsonString) {
			IngameLoadingGemData inst = new IngameLoadingGemData();
			inst.Items = Newtonsoft.Json.JsonConvert.DeserializeObject<Item[]>(jsonString);
			return inst;
		}

		public void Clear() {
			if(null == Items) {
				return;
			}

			for(int i = 0; i < Items.Length; ++i) {
				Items[i].isActive = false;
			}
		}
		public Item Find(int slot) {
			if(null == Items) {
				return null;
			}

			for(int i = 0; i < Items.Length; ++i) {
				if(Items[i].slot == slot) {
					return Items[i];
				}
			}
			return null;
		}
	}
}
