/*
 * Card holds one card's energy, score, level, ID, grade and equip flag. CardIntensify bundles the
 * intensify results with a Card and a RecentProvide.
 */
using Newtonsoft.Json;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.client.model.account {
	public class Card {
		public long objectID;
		public short energy;
		public short score;
		public short level;
		public short cardID;
		public CardGrade grade;
		public bool isEquip;
	}

	public class CardIntensify {
		/// <summary>
		/// The JSON key intensifyResult fills the field named result.
		/// </summary>
		[JsonProperty("intensifyResult")]
		public CardIntensifyResult[] result;
		public Card card;
		public RecentProvide provide;
	}
}
