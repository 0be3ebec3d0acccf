// Stand-in for the Google Play Games plugin: sign-in always succeeds for the one local player; scores live in the
// local leaderboard store (UnityEngine.SocialPlatforms, Application.persistentDataPath/leaderboards.txt).
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform instance;
		readonly LocalUser user = new LocalUser();

		/// <summary>
		/// The configuration is ignored, unlike the plugin, where it sets up the client behind
		/// sign-in and the Play Games calls.
		/// </summary>
		PlayGamesPlatform(PlayGamesClientConfiguration configuration) { }

		public static bool DebugLogEnabled { get; set; }
		public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform(PlayGamesClientConfiguration.DefaultConfiguration)); } }

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			if (instance == null)
				instance = new PlayGamesPlatform(configuration);
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			Log("activated");
			return Instance;
		}

		static void Log(string message)
		{
			if (DebugLogEnabled)
				Debug.Log("PlayGames: " + message);
		}

		public ILocalUser localUser { get { return user; } }
		public bool IsAuthenticated() { return user.authenticated; }

		public void SignOut()
		{
			user.authenticated = false;
			Log("signed out");
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			bool ok = user.authenticated && ScoreStore.Report(board, score);
			Log("ReportScore " + score + " on " + board + ": " + ok);
			callback?.Invoke(ok);
		}

		public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
		{
			callback?.Invoke(ScoreStore.Users(userIDs).Select(u => (IUserProfile)new PlayGamesUserProfile(u.Value, u.Key)).ToArray());
		}

		/// <summary>
		/// Only logs, unlike the plugin, which opens the Play Games leaderboard screen.
		/// </summary>
		public void ShowLeaderboardUI() { Debug.Log("PlayGames: ShowLeaderboardUI (no UI here)"); }

		public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection,
			LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
		{
			if (!user.authenticated)
			{
				callback(new LeaderboardScoreData(ResponseStatus.NotAuthorized, new IScore[0], null, 0));
				return;
			}
			DateTime since = timeSpan == LeaderboardTimeSpan.Daily ? DateTime.Now.AddDays(-1) : timeSpan == LeaderboardTimeSpan.Weekly ? DateTime.Now.AddDays(-7) : DateTime.MinValue;
			var friends = new HashSet<string>(user.friends.Select(f => f.id)) { user.id };
			List<Score> all = ScoreStore.Scores(leaderboardId)
				.Where(s => s.date >= since && (collection == LeaderboardCollection.Public || friends.Contains(s.userID))).ToList();
			for (int i = 0; i < all.Count; i++)
				all[i].rank = i + 1;
			int mine = all.FindIndex(s => s.userID == user.id);
			int first = start == LeaderboardStart.PlayerCentered && mine >= 0 ? Math.Max(0, Math.Min(mine - rowCount / 2, all.Count - rowCount)) : 0;
			IScore own = mine >= 0 ? all[mine] : new Score { leaderboardID = leaderboardId, userID = user.id, userName = user.userName };
			callback(new LeaderboardScoreData(ResponseStatus.Success, all.Skip(first).Take(rowCount).ToArray(), own, (ulong)all.Count));
		}
	}

	public class PlayGamesUserProfile : IUserProfile
	{
		public string userName { get; }
		public string id { get; }
		public Texture2D image { get; }

		internal PlayGamesUserProfile(string name, string playerId)
		{
			userName = name;
			id = playerId;
			// Always a blank 96 by 96 texture, unlike the plugin, which loads the player's avatar
			// image.
			image = new Texture2D(96, 96);
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public struct PlayGamesClientConfiguration
	{
		public static readonly PlayGamesClientConfiguration DefaultConfiguration = new PlayGamesClientConfiguration();
	}

	public enum ResponseStatus { Success = 1, NotAuthorized = -3 }

	public class LeaderboardScoreData
	{
		public ResponseStatus Status { get; }
		public bool Valid { get { return Status == ResponseStatus.Success; } }
		public IScore[] Scores { get; }
		public IScore PlayerScore { get; }
		public ulong ApproximateCount { get; }

		internal LeaderboardScoreData(ResponseStatus status, IScore[] scores, IScore playerScore, ulong count)
		{
			Status = status; Scores = scores; PlayerScore = playerScore; ApproximateCount = count;
		}
	}
}
