/*
 * Signs the player into Google Play Games, submits scores and loads leaderboards through Unity's
 * Social API. LogIn, called from Start, activates the platform and authenticates, and the result
 * sets PlayerData.SocialStatus and raises Initialized or InitializationFailed. GetScores stores a
 * page of scores in LeaderboardData, then fetches those users' profiles into UserProfiles before
 * raising ScoresRecieved. Each score call first runs AuthCheck to clear a stored LoggedIn status
 * the platform no longer backs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public delegate void SocialManagerEventHandler();


public class SocialManager : PersistentSingleton<SocialManager> {

	public IScore[] LeaderboardData;
	/// <summary>
	/// Created only in Initialize, which LogIn skips when the local user is already authenticated;
	/// entries are keyed by user id.
	/// </summary>
	public Dictionary<string, IUserProfile> UserProfiles;

	public static event SocialManagerEventHandler Initialized;
	public static event SocialManagerEventHandler InitializationFailed;
	public static event SocialManagerEventHandler ScoresRecieved;


	public override void Awake()
	{
		base.Awake();
	}

	public void Start()
	{
		LogIn();
	}

	#region STATIC

	public static void ShowTOS()
	{
		Debug.Log("!$! SocialManager ShowTOS ==========================================");
		Application.OpenURL("http://games.example/restricted/tos/terms.html");
	}

	public static void RateApp()
	{
		Application.OpenURL("market://details?id=" + Application.identifier);
		// Set as soon as the store page is opened, whether or not a rating is left.
		PersistentSingleton<PlayerData>.Instance.AppRated = true;
	}

	static void OnInitialized(bool success)
	{

		Debug.Log ("!$! SocialManager OnInitialized =============================================================");
		if (success)
		{
			if (Initialized != null)
			{
				Initialized();
			}
		}
		else
		{
			if (InitializationFailed != null)
			{
				InitializationFailed ();
			}
		}
			Debug.Log ("!$! end SocialManager OnInitialized =============================================================");

	}

	static void OnScoresRecieved()
	{
		if (ScoresRecieved != null)
		{
			ScoresRecieved();
		}
	}


	#endregion
	#region LOGIN
	void Initialize()
	{
		Debug.Log ("!$! SocialManager Initialize ==============================================");
		UserProfiles = new Dictionary<string, IUserProfile>();
		PlayGamesPlatform.InitializeInstance(PlayGamesClientConfiguration.DefaultConfiguration);
		PlayGamesPlatform.DebugLogEnabled = true;

		// Activate makes Play Games the active Social platform, so the Social.localUser calls here
		// go through it; it follows InitializeInstance so the default configuration is in place
		// first.
		PlayGamesPlatform.Activate();
		Debug.Log ("!$! end SocialManager Initialize ==============================================");
	}

	public void AuthCheck()
	{
		// Only ever downgrades the stored status to LoggedOut; logging in is recorded solely by
		// HandleAuthenticate.
		if(PersistentSingleton<PlayerData>.Instance.SocialStatus == SocialStatus.LoggedIn && !PlayGamesPlatform.Instance.IsAuthenticated())
		{
			PersistentSingleton<PlayerData>.Instance.SocialStatus = SocialStatus.LoggedOut;
		}
	}

	public void LogIn()
	{
		Debug.Log("Trying to log in.");
		// When the user is already authenticated, success is reported directly and the platform is
		// not initialised again.
		if (Social.localUser.authenticated) {
			OnInitialized (true);
			return;
		}
		Initialize();
		Social.localUser.Authenticate(HandleAuthenticate);
	}

	public void LogOut()
	{
		GooglePlayGames.PlayGamesPlatform.Instance.SignOut ();
		PersistentSingleton<PlayerData>.Instance.SocialStatus = SocialStatus.LoggedOut;
	}

	private static void HandleAuthenticate(bool success)
	{
		Debug.Log("Authentication success: " + success.ToString());
		PersistentSingleton<PlayerData>.Instance.SocialStatus = success ? SocialStatus.LoggedIn : SocialStatus.LoggedOut;
		OnInitialized(success);
	}
	#endregion
	#region LEADERBOARD

	public void SubmitScore(Level level, int score)
	{
		AuthCheck();
		string leaderboardID = PersistentSingleton<GameDataManager>.Instance.Levels[level].GetLeaderboardsID();
		if(Social.localUser.authenticated)
		{
			Social.ReportScore(score, leaderboardID, (success) =>
				{
				Debug.Log(string.Format("ReportScore success: {0}", success));
					return;
				});
		}
	}

	private void RefreshFriendsData()
	{
		AuthCheck();
		Social.localUser.LoadFriends((ok) =>
			{
			Debug.Log(string.Format("Friends loaded OK: {0}", ok));
			foreach (var i in Social.localUser.friends)
			{
				Debug.Log(i.userName + " is a friend");		
			}
			return;
			});
	}
	public void GetScores(Level level, LeaderboardCollection collection)
	{
		AuthCheck();
		Debug.Log("GETTING SCORES");
		string leaderboardID = PersistentSingleton<GameDataManager>.Instance.Levels[level].GetLeaderboardsID();
		if (!Social.localUser.authenticated)
		{return;}
		// Requests up to 20 scores around the player's own rank, over all time, in the given
		// collection.
		PlayGamesPlatform.Instance.LoadScores(leaderboardID,
			LeaderboardStart.PlayerCentered,
			20, collection,
			LeaderboardTimeSpan.AllTime, (data) =>
			{
				 LeaderboardData = data.Scores;
				 string mStatus = string.Format("Leaderboard data valid: {0}", data.Valid);
				  mStatus += string.Format("\n approx: {0} have {1}", data.ApproximateCount, data.Scores.Length);
				  Debug.Log(mStatus);
				 if(data.Valid)
				 {
					 Debug.Log(string.Format("Player Score: {0} {1}", data.PlayerScore.date, data.PlayerScore.value));
					 GetUserDataFromScores(data.Scores);
				 }
				 else
				 {
					// An invalid result raises InitializationFailed instead of ScoresRecieved, so
					// listeners waiting on scores get no callback.
					if (InitializationFailed != null)
					{InitializationFailed();}
				 }
			});


	}

	void GetUserDataFromScores(IScore[] scores)
	{
		AuthCheck();
		// With no scores there are no profiles to load, but ScoresRecieved is still raised so
		// listeners are not left waiting.
		if(scores.Length > 0)
		{
			Debug.Log("Getting user data from scores");
			Social.LoadUsers(scores.Select(s => s.userID).ToArray(), users =>
				{
				foreach(IUserProfile user in users)
				{
					// Keeps the first profile seen for an id across repeated loads.
					if(!UserProfiles.ContainsKey(user.id))
					{
						Debug.Log ("Adding User:" + user.id + " " +user.userName);
						UserProfiles.Add(user.id, user);
					}
				}
				OnScoresRecieved();
				});
		}
		else
		{
			OnScoresRecieved();
		}

	}
	#endregion
}
