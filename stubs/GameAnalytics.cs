// Stand-in for the GameAnalytics SDK: the three calls the game makes, printed through Debug.Log.
using UnityEngine;

namespace GameAnalyticsSDK
{
	/// <summary>
	/// Unlike the SDK's enum, which starts with Undefined, Source here is zero.
	/// </summary>
	public enum GAResourceFlowType
	{
		Source,
		Sink
	}

	public enum GAProgressionStatus
	{
		Start,
		Complete,
		Fail
	}

	public static class GameAnalytics
	{
		public static void NewResourceEvent (GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			Debug.Log ("GA resource " + flowType + " " + currency + " " + amount + " " + itemType + " " + itemId);
		}

		public static void NewDesignEvent (string eventName, float eventValue)
		{
			Debug.Log ("GA design " + eventName + " " + eventValue);
		}

		public static void NewProgressionEvent (GAProgressionStatus status, string progression01, string progression02, int score = 0)
		{
			Debug.Log ("GA progression " + status + " " + progression01 + " " + progression02 + " " + score);
		}
	}
}
