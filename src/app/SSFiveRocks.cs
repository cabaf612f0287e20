/*
 * Offers an analytics and placement-content API in which every method does nothing. Tracking calls
 * discard their arguments, HasPlacementContent returns false, and Version is empty. The event
 * accessors drop any handler, so no placement event is ever raised. Callers such as the server
 * status check can call TrackEvent freely with no effect. StartTimeStampSec is the only member
 * that keeps a value, as a plain auto-property.
 */
namespace com.quaretra.superstar.app {

public static class SSFiveRocks {
	#region Constant
	public static string DEFAULT_EVENT_VALUE_NAME {
		get { return "value"; }
	}

	public static string Version {
		get { return string.Empty; }
	}
	#endregion
	#region Properties
	public static long StartTimeStampSec { get; set; }
	#endregion

	#region Controller Method
	public static void ActivateUnitySupport() {}

	/// <summary>
	/// Returns false for every placement, so a caller that gates ShowPlacementContent on this check
	/// never shows anything.
	/// </summary>
	public static bool HasPlacementContent(string placement) { return false; }
	
	public static void RequestPlacementContent(string placement) {}

	public static void SetAppDataVersion(string dataVersion) {}

	public static void SetGcmSender(string senderId) {}

	public static void SetUserCohortVariable(int variableIndex, string value) {}

	public static class UserCohortCustom { public const int SF_USER_COHORTVARIABLE_6 = 6; }

	public static void SetUserFriendCount(int friendCount) {}

	public static void SetUserId(string userId) {}

	public static void SetUserLevel(int userLevel) {}

	public static void ShowPlacementContent(string placement) {}

	/// <summary>
	/// Both value parameters are ignored, so passing 0 or omitting them makes no difference.
	/// </summary>
	public static void TrackEvent(string name, long value = 0) {}


	public static void TrackEvent(string category, string name, long value) {}


	public static void TrackEvent(string category, string name, string parameter1, string parameter2 = null, long value = 0) {}


	/// <summary>
	/// Up to three named long values can be given. The trailing names default to null and their
	/// values to zero.
	/// </summary>
	public static void TrackEvent(string category, string name, string parameter1, string parameter2, string value1Name, long value1, string value2Name = null, long value2 = 0, string value3Name = null, long value3 = 0) {}


	public static void TrackException(string exception) {}


	/// <summary>
	/// The price and currency are not recorded anywhere, so purchase tracking has no side effect.
	/// </summary>
	public static void TrackPurchase(string productId, string currencyCode, double productPrice, string campaignId = null) {}
	#endregion

	#region Event Listener
	public delegate void PlacementContentReadyHandler(string placement);
	/// <summary>
	/// The add and remove accessors are empty, so += stores nothing and there is no backing
	/// delegate to invoke. The same holds for every event below.
	/// </summary>
	public static event PlacementContentReadyHandler OnPlacementContentReady { add {} remove {} }

	public delegate void PlacementContentNoneHandler(string placement);
	public static event PlacementContentNoneHandler OnPlacementContentNone { add {} remove {} }

	public delegate void PlacementContentShowHandler(string placement);
	public static event PlacementContentShowHandler OnPlacementContentShow { add {} remove {} }

	public delegate void PlacementContentClickHandler(string placement, object actionRequest);
	public static event PlacementContentClickHandler OnPlacementContentClick { add {} remove {} }

	public delegate void PlacementContentDismissHandler(string placement, object actionRequest);
	public static event PlacementContentDismissHandler OnPlacementContentDismiss { add {} remove {} }

	public delegate void PlacementContentCloseHandler(string placement);
	public static event PlacementContentCloseHandler OnPlacementContentClose { add {} remove {} }
	#endregion
}

}
