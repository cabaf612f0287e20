namespace com.quaretra.superstar.app.control
{
	/// <summary>Codes handed to ApiExceptControl.Except; 0 stands for the last network error.</summary>
	public static class API_RESULT
	{
		public const int Unknown = 0;
	}

	/// <summary>Negative codes the game server answers with, for the requests that handle them themselves.</summary>
	public enum RESULT_CODE_SERVER
	{
		// Account: the same codes as createAccount's nickname check (LoginControl.SignUp).
		DUPLICATED_NICKNAME = -5000,
		INVALID = -5001,
		// Daily subscribe effect: the one block of three codes ApiExceptControl passes through that
		// no other control reads (all three give AFFECT_DAILY_SUBSCRIBE_EFFECT_RESULT.Invalid).
		EXPIRED_SUBSCRIBE = -10000,
		NOT_ISSUE_DAY = -10001,
		NOT_SUBSCRIBE = -10002,
	}

	/// <summary>Fandom join request states; a request still waiting is one the fandom can act on.</summary>
	public static class JOIN_QUEUE_STATUS
	{
		public const com.quaretra.superstar.client.model.type.FandomJoinStatus CONNECTABLE = com.quaretra.superstar.client.model.type.FandomJoinStatus.WAIT;
	}
}
