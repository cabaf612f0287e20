/*
 * Contract for optional start and end times as nullable longs, where null means no value.
 */
namespace com.quaretra.superstar.client.itf
{
	public interface ITiming
	{
		long?	timeStartAt{get;}
		long?	timeEndAt{get;}
	}
}
