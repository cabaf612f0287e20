/*
 * Per-event record that Promotion.getStatus builds from the server's array. It holds an event ID,
 * a value, seven reward-taken flags and a refresh time.
 */
using Newtonsoft.Json;

namespace com.quaretra.superstar.client.model.account {
	public class EventStatus
	{
		public EventStatus() { }

		public short eventID { get; set; }

		public int value { get; set; }

		public bool isTakeReward1 { get; set; }

		public bool isTakeReward2 { get; set; }

		public bool isTakeReward3 { get; set; }

		public bool isTakeReward4 { get; set; }

		public bool isTakeReward5 { get; set; }

		public bool isTakeReward6 { get; set; }

		public bool isTakeReward7 { get; set; }

		/// <summary>
		/// The JSON key endAt is read into refreshAt, so the property name does not match the wire
		/// name.
		/// </summary>
		[JsonProperty("endAt")]
		public long refreshAt { get; set; }
	}
}
