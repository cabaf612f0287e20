/*
 * Gem kinds with explicit values 0 to 2; GEM_NORMAL is the default.
 */
namespace com.quaretra.superstar.client.model.type
{
	public enum GemType
	{
		GEM_NORMAL	 = 0,
		GEM_SPECIAL	 = 1,
		GEM_EVENT	 = 2,
	}
}
