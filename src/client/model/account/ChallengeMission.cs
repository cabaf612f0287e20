/*
 * Challenge mission code and target score, plus a static instance slot that starts as null.
 */
namespace com.quaretra.superstar.client.model.account {
	public class ChallengeMission
	{
		public static ChallengeMission instance = null;

		public short	code;
		public int	targetScore;
	}
}
