// Stand-in for Unity Analytics (UnityEngine.Analytics): each event is recorded as one "Analytics: ..." line on standard
// output and appended to Application.persistentDataPath/analytics.log (AnalyticsLog is shared with the GameAnalytics stand-in).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			AnalyticsLog.Record("Unity CustomEvent " + customEventName +
				(eventData == null ? "" : " " + string.Join(" ", eventData.Select(p => p.Key + "=" + AnalyticsLog.Text(p.Value)))));
		}
	}

	internal static class AnalyticsLog
	{
		public static string Text(object value) { return Convert.ToString(value, CultureInfo.InvariantCulture); }

		public static void Record(string line)
		{
			line = "Analytics: " + line;
			System.Console.Out.WriteLine(line);
			string path = Path.Combine(Application.persistentDataPath, "analytics.log");
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.AppendAllText(path, line + "\n");
		}
	}
}
