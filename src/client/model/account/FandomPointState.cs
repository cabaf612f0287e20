/*
 * Cheer count plus nullable times of the last cheer, donation and leave; each of those time
 * properties is null until a value is set.
 */
namespace com.quaretra.superstar.client.model.account
{
	public class FandomPointState
	{
		public FandomPointState() { }

		public short cheerCount { get; set; }

		public long? lastCheer { get; set; }

		public long? lastDonate { get; set; }

		public long? lastLeavedAt { get; set; }
	}
}
