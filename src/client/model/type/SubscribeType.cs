/*
 * Names subscription kinds with fixed values: NORMAL -1, SUPER 0, SPECIAL 1.
 */
namespace com.quaretra.superstar.client.model.type
{
    public enum SubscribeType
    {
		NORMAL = -1, 
        SUPER = 0,
        SPECIAL = 1
    }
}
