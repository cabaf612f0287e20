/*
 * Channel identifiers with explicit values; QA_MAIN is zero, so it is the default.
 */
namespace com.quaretra.superstar.client.model.type
{
	public enum Channel
	{
		UNITY3D		= 1000000000 ,
		IOS			= 1000000001 ,
		ANDROID		= 1000000002 ,
		TEST		= 999999 ,
		QA_MAIN		= 0,
	}
}
