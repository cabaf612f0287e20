/*
 * Authentication provider kinds; implicit values start at zero, so TEMP is the default.
 */
namespace com.quaretra.superstar.client.model.type
{
	public enum AuthProvider {

		TEMP,
		ANYSDK,
		SSNET,
		KAMELEON,
	}
}
