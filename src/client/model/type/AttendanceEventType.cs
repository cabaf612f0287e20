/*
 * Attendance event kinds with explicit values, where NONE is zero and therefore the default.
 */
namespace com.quaretra.superstar.client.model.type
{
	public enum AttendanceEventType
	{
		NONE		= 0 ,

		DOUBLE				= 1 ,
		DOUBLE_FOR_SUBSCRIBE		= 2 ,
		SURPRISE		= 3 ,
	}
}
