// Stand-in for the GameAnalytics SDK facade and its native bridge. As in the SDK, the facade hands each event to the
// game's GA_* entry points (src/GameAnalyticsSDK/Events); GA_Wrapper is the bridge they send to: it records the event
// ("Analytics: GameAnalytics ..." on standard output and in Application.persistentDataPath/analytics.log).
using System.Linq;
using GameAnalyticsSDK.Events;
using UnityEngine.Analytics;

namespace GameAnalyticsSDK
{
	public static class GameAnalytics
	{
		// Nothing to start: there is no GameAnalytics service here.
		public static void Initialize() { }

		public static void NewDesignEvent(string eventName) { GA_Design.NewEvent(eventName); }
		public static void NewDesignEvent(string eventName, float eventValue) { GA_Design.NewEvent(eventName, eventValue); }

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score)
		{
			GA_Progression.NewEvent(progressionStatus, progression01, progression02, score);
		}
	}
}

namespace GameAnalyticsSDK.Wrapper
{
	internal static class GA_Wrapper
	{
		public static void AddDesignEvent(string eventName, float? eventValue)
		{
			AnalyticsLog.Record("GameAnalytics Design " + eventName + (eventValue.HasValue ? " " + AnalyticsLog.Text(eventValue.Value) : ""));
		}

		public static void AddProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int? score)
		{
			AnalyticsLog.Record("GameAnalytics Progression " + progressionStatus + " " +
				string.Join(":", new[] { progression01, progression02, progression03 }.Where(p => !string.IsNullOrEmpty(p))) +
				(score.HasValue ? " score=" + score.Value : ""));
		}
	}
}
