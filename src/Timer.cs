using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Calls a callback once after some seconds (real time, so it also runs while the game is
/// paused). The timers are run by a hidden object made on first use that survives scene loads.
/// Adding an id that is already waiting restarts it with the new time and callback.
/// </summary>
public static class Timer
{
	private class Entry
	{
		public float timeLeft;
		public Action callback;
	}

	private class Runner : MonoBehaviour
	{
		private void Update()
		{
			Tick(Time.unscaledDeltaTime);
		}
	}

	private static Dictionary<string, Entry> timers = new Dictionary<string, Entry>();
	private static Runner runner;

	public static void Add(string id, float seconds, Action callback)
	{
		if (runner == null)
		{
			GameObject runnerObject = new GameObject("Timer");
			UnityEngine.Object.DontDestroyOnLoad(runnerObject);
			runner = runnerObject.AddComponent<Runner>();
		}
		timers[id] = new Entry { timeLeft = seconds, callback = callback };
	}

	private static void Tick(float deltaTime)
	{
		List<string> due = new List<string>();
		foreach (KeyValuePair<string, Entry> timer in timers)
		{
			timer.Value.timeLeft -= deltaTime;
			if (timer.Value.timeLeft <= 0)
			{
				due.Add(timer.Key);
			}
		}
		foreach (string id in due)
		{
			Entry entry;
			if (!timers.TryGetValue(id, out entry) || entry.timeLeft > 0)
			{
				continue;
			}
			timers.Remove(id);
			if (entry.callback != null)
			{
				entry.callback();
			}
		}
	}
}
