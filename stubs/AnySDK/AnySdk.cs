// Stand-in for the AnySDK channel SDK (anysdk): the enums the game passes to it.
namespace anysdk
{
    public enum AccountOperate { ACCOUNT_LOGIN_OP, QUIT }
    public enum ToolBarPlace { kToolBarMidRight }
}
