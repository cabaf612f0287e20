/*
 * Gem note stat record with a code, an object ID and a stat value, plus a static instance slot
 * that starts as null.
 */
using Newtonsoft.Json;

namespace com.quaretra.superstar.client.model.account {
	public class GemNoteStat
	{
		public GemNoteStat() { }

		public static GemNoteStat instance = null;

		public short code { get; set; }

		public long objectID { get; set; }

		public int stat { get; set; }
	}
}
