/*
 * Outcomes of a card intensify attempt; SUCCESS is zero and the default.
 */
namespace com.quaretra.superstar.client.model.type
{
	public enum CardIntensifyResult
	{
		SUCCESS		,
		FAILED		,
		ABORT		,
	}
}
