/*
 * Compact leader card record with the fields c, g and l, where g holds a CardGrade.
 */
namespace com.quaretra.superstar.client.model.account.based
{
	using CardGrade = com.quaretra.superstar.client.model.type.CardGrade;

	public class LeaderCard
	{
		public short		c;
		public CardGrade	g;
		public short		l;
	}
}
