/*
 * Read-only contract for types that expose a short index property.
 */
namespace com.quaretra.superstar.client.itf
{
	public interface ISorted
	{
		short index{get;}
	}
}
