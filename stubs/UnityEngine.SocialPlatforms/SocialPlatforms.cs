// Stand-in for UnityEngine.SocialPlatforms: the social interfaces, one local player, and a leaderboard store kept in
// Application.persistentDataPath/leaderboards.txt (one line per board and user: board TAB userID TAB userName TAB best value TAB date).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		IUserProfile[] friends { get; }
		void Authenticate(Action<bool> callback);
		void LoadFriends(Action<bool> callback);
	}

	public interface IScore
	{
		string userID { get; }
		long value { get; }
		DateTime date { get; }
		string formattedValue { get; }
		int rank { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
		void ShowLeaderboardUI();
	}

	internal class LocalUser : ILocalUser
	{
		public bool authenticated { get; set; }
		public string id { get { return authenticated ? ScoreStore.PlayerId : "0"; } }
		public string userName { get { return authenticated ? ScoreStore.PlayerName : ""; } }
		public IUserProfile[] friends { get; } = new IUserProfile[0];
		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			callback?.Invoke(true);
		}
		/// <summary>
		/// Reports success whenever signed in but never fills friends, which stays empty, unlike
		/// Unity's contract that a successful load populates the friends list.
		/// </summary>
		public void LoadFriends(Action<bool> callback) { callback?.Invoke(authenticated); }
	}

	internal class UserProfile : IUserProfile
	{
		public string userName { get; set; }
		public string id { get; set; }
	}

	internal class Score : IScore
	{
		public string leaderboardID, userName;
		public string userID { get; set; }
		public long value { get; set; }
		public DateTime date { get; set; }
		public int rank { get; set; }
		public string formattedValue { get { return value.ToString(CultureInfo.InvariantCulture); } }
	}

	// The default platform before another one is activated: the local player and the same store.
	internal class LocalPlatform : ISocialPlatform
	{
		readonly LocalUser user = new LocalUser();
		public ILocalUser localUser { get { return user; } }
		public void ReportScore(long score, string board, Action<bool> callback)
		{
			callback?.Invoke(user.authenticated && ScoreStore.Report(board, score));
		}
		public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
		{
			callback?.Invoke(ScoreStore.Users(userIDs).Select(u => (IUserProfile)new UserProfile { id = u.Key, userName = u.Value }).ToArray());
		}
		public void ShowLeaderboardUI() { Debug.Log("Social: ShowLeaderboardUI (no UI here)"); }
	}

	internal static class ScoreStore
	{
		public const string PlayerId = "local", PlayerName = "Player";

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "leaderboards.txt"); } }

		static List<Score> Load()
		{
			var list = new List<Score>();
			if (!File.Exists(FilePath))
				return list;
			foreach (var line in File.ReadAllLines(FilePath))
			{
				var f = line.Split('\t');
				long v;
				DateTime d;
				if (f.Length < 5 || !long.TryParse(f[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
					continue;
				DateTime.TryParse(f[4], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out d);
				list.Add(new Score { leaderboardID = f[0], userID = f[1], userName = f[2], value = v, date = d });
			}
			return list;
		}

		// Keeps the best (highest) score of the local player on the board; true when stored.
		public static bool Report(string board, long value)
		{
			if (string.IsNullOrEmpty(board))
				return false;
			var list = Load();
			var old = list.FirstOrDefault(s => s.leaderboardID == board && s.userID == PlayerId);
			if (old != null && old.value >= value)
				return true;
			list.Remove(old);
			list.Add(new Score { leaderboardID = board, userID = PlayerId, userName = PlayerName, value = value, date = DateTime.Now });
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllLines(FilePath, list.Select(s => string.Join("\t", s.leaderboardID, s.userID, s.userName,
				s.value.ToString(CultureInfo.InvariantCulture), s.date.ToString("o", CultureInfo.InvariantCulture))));
			return true;
		}

		// The board's scores, best first, ranked from 1.
		public static List<Score> Scores(string board)
		{
			var list = Load().Where(s => s.leaderboardID == board).OrderByDescending(s => s.value).ThenBy(s => s.date).ToList();
			for (int i = 0; i < list.Count; i++)
				list[i].rank = i + 1;
			return list;
		}

		// Known users (the local player and anyone in the store) among the ids: id -> name.
		public static List<KeyValuePair<string, string>> Users(IEnumerable<string> ids)
		{
			var names = new Dictionary<string, string>();
			foreach (var s in Load())
				names[s.userID] = s.userName;
			names[PlayerId] = PlayerName;
			return (ids ?? new string[0]).Distinct().Where(names.ContainsKey).Select(id => new KeyValuePair<string, string>(id, names[id])).ToList();
		}
	}
}
