/*
 * Game session states with implicit values; START is zero and the default.
 */
namespace com.quaretra.superstar.client.model.type
{
	public enum GameStatus
	{
		START	,
		FAILED	,
		COMPLETE	,
	}
}
