/*
 * Leaderboard screen. Show requests an auth check and calls RefreshLeaderboards, which cancels any
 * build in progress and clears old rows. If the user is signed in it requests scores; otherwise it
 * shows the login or error message. The ScoresRecieved event starts CreateLeaderboards, which adds
 * a row for each score whose profile is known. While a request is pending, waitingForScores blocks
 * new requests and tab or filter changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

public class ScoresScreen : UIScreen
{
	[SerializeField]
	private Sprite						GameCenterIcon;
	[SerializeField]
	private Sprite						PlayServicesIcon;
	public List<Image>					SocialServicesImages;
	[SerializeField]
	private LeaderboardsElement			lbElementPrefab;
	[SerializeField]
	private GameObject					lbContainer;
	[SerializeField]
	private GameObject					waitingSpinner;
	[SerializeField]
	private GameObject					facebookButton;
	[SerializeField]
	private GameObject					UnableToConnectParent;
	[SerializeField]
	private GameObject					NoScoresParent;
	[SerializeField]
	private GameObject					ActiveTabHighlightPrefab;
	[SerializeField]
	private List<Transform> 			TopTabs;
	[SerializeField]
	private List<Transform> 			BottomTabs;

	private GameObject					PreviousHighlightTop;
	private GameObject					PreviousHighlightBottom;

	/// <summary>
	/// True while CreateLeaderboards runs; lets RefreshLeaderboards stop the build and keeps a
	/// second build from starting.
	/// </summary>
	private bool						isLoadingLeaderboards;
	private Coroutine					loadingLeaderboards;
	private LeaderboardCollection		selectedCollection;
	private Level						selectedLevel;
	private List<LeaderboardsElement>	lbList;
	/// <summary>
	/// Set while a GetScores request is pending and cleared in OnScoresRecieved.
	/// </summary>
	private bool						waitingForScores;
	/// <summary>
	/// True on the first failure after Show, which offers the Facebook login instead of the
	/// unable-to-connect message.
	/// </summary>
	private bool						showLogin = true;

	private void Awake()
	{
		// Removing before adding keeps a single subscription per handler; OnDestroy removes them.
		SocialManager.Initialized -= OnSocialInitialized;
		SocialManager.Initialized += OnSocialInitialized;
		SocialManager.InitializationFailed -= OnSocialInitializationFailed;
		SocialManager.InitializationFailed += OnSocialInitializationFailed;

		selectedCollection = LeaderboardCollection.Public;
		selectedLevel = LevelManager.CurrentLevel;

		SetTopTab(0);
		SetBottomTab((int) LevelManager.CurrentLevel);
		
		ScreenType = Type.SubScreen;
			foreach(var image in SocialServicesImages)
			{
				image.sprite = PlayServicesIcon;
			}

		// Deactivates every active Button found on this object or its children.
		var temp = GetComponentsInChildren<Button>();
		foreach(var button in temp)
		{
			button.gameObject.SetActive(false);
		}
	}

	private void OnDestroy()
	{
		SocialManager.Initialized -= OnSocialInitialized;
		SocialManager.InitializationFailed -= OnSocialInitializationFailed;
		SocialManager.ScoresRecieved -= OnScoresRecieved;
	}

	public override void Show()
	{
		Debug.Log("!$! ScoresScreen Show =====================================================");
		showLogin = true;
		PersistentSingleton<SocialManager>.Instance.AuthCheck();
		
		waitingSpinner.SetActive(false);
		facebookButton.SetActive(!Social.localUser.authenticated);

		base.Show();

		RefreshLeaderboards();
	}

	public override void Hide()
	{
		base.Hide();
	}


	private void HideMessages()
	{
		waitingSpinner.SetActive(false);
		facebookButton.SetActive(false);
		UnableToConnectParent.SetActive(false);
		NoScoresParent.SetActive(false);
	}
	private void RefreshLeaderboards()
	{
		if(isLoadingLeaderboards)
		{
			// A stopped coroutine never reaches its own reset, so the flag is cleared here;
			// otherwise the next build would exit at once.
			StopCoroutine(loadingLeaderboards);
			isLoadingLeaderboards = false;
		}
		lbContainer.SetActive(true);
		ClearLeaderboards();
		
		if(Social.localUser.authenticated)
			TryGetScores();
		else
			OnSocialInitializationFailed();	
	}

	

	private void ClearLeaderboards()
	{
		if(lbList != null)
		{
			foreach(var item in lbList)
			{
				Destroy(item.gameObject);
			}
		}
		lbList = new List<LeaderboardsElement>();
	}

	

	private IEnumerator CreateLeaderboards()
	{
		if(isLoadingLeaderboards)
			yield break;

		HideMessages();
		isLoadingLeaderboards = true;
		waitingSpinner.SetActive(true);
		lbContainer.SetActive(true);
		
		
		var scores = PersistentSingleton<SocialManager>.Instance.LeaderboardData;
		ClearLeaderboards();

		float timeout = 5;
		if(PersistentSingleton<PlayerData>.Instance.SocialStatus != SocialStatus.LoggedIn)
		{
			HideMessages();
			UnableToConnectParent.SetActive(true);
			isLoadingLeaderboards = false;
			yield break;
		}
		
		if(scores.Length == 0)
		{
			HideMessages();
			NoScoresParent.SetActive(false); // false until we can manafacture some scores
			isLoadingLeaderboards = false;
			yield break;
		}
		// Scores whose userID has no entry in UserProfiles get no row, so the shown ranks can have
		// gaps.
		for(int i = 0; i < scores.Length; i++)
		{
			// Each score gets its own 20 seconds of scaled frame time to wait for its profile
			// image; with three slow images the loop can take a minute.
			timeout = 20;

			if(PersistentSingleton<SocialManager>.Instance.UserProfiles.ContainsKey(scores[i].userID))
			{
				PlayGamesUserProfile profile = PersistentSingleton<SocialManager>.Instance.UserProfiles[scores[i].userID] as PlayGamesUserProfile;
				// Yields one frame at a time until the image loads or the time runs out; the row
				// is built even if the image is still null.
				while(profile.image == null && (timeout -= Time.deltaTime) > 0)
				{
					yield return null;
				}
				
				var tempElement = Instantiate<LeaderboardsElement>(lbElementPrefab, lbContainer.transform, false);
				// The last argument marks the row that belongs to the signed-in player.
				tempElement.Set(scores[i].rank, profile.userName, (int) scores[i].value, profile.image, scores[i].userID == Social.Active.localUser.id);

				Debug.Log("User " + profile.userName + ": " + scores[i].formattedValue + " " + scores[i].value);
				
				lbList.Add(tempElement);
			}
		}
		HideMessages();
		isLoadingLeaderboards = false;
	}

	public void OnButton_Facebook()
	{
		PersistentSingleton<SocialManager>.Instance.LogIn();
	}

	public void OnButton_SocialLeaderboards()
	{
		Social.ShowLeaderboardUI();
	}

	private IEnumerator DelayRefresh(float seconds)
	{
		HideMessages();
		waitingSpinner.SetActive(true);
		// A real-time wait, so a time scale of zero does not stall the refresh.
		yield return new WaitForSecondsRealtime(seconds);
		waitingSpinner.SetActive(false);
		RefreshLeaderboards();
	}

	private void OnSocialInitialized()
	{
		// Refreshes two real-time seconds after the social service comes up; until the next Show,
		// later failures show the error instead of the login button.
		StartCoroutine(DelayRefresh(2));
		showLogin = false;
		
	}

	private void OnSocialInitializationFailed()
	{
		HideMessages();
		// On the first failure after Show, the login button is shown and the error hidden; on any
		// later failure it is the reverse.
		UnableToConnectParent.SetActive(!showLogin);
		facebookButton.SetActive(showLogin);
		showLogin = false;
	}

	private void TryGetScores()
	{
		if(waitingForScores)
			return;
		waitingForScores = true;
		
		HideMessages();
		waitingSpinner.SetActive(true);
		// Subscribed again for each request; OnScoresRecieved unsubscribes, so each request starts
		// one build.
		SocialManager.ScoresRecieved -= OnScoresRecieved;
		SocialManager.ScoresRecieved += OnScoresRecieved;
		PersistentSingleton<SocialManager>.Instance.GetScores(selectedLevel, selectedCollection);
	}

	private void OnScoresRecieved()
	{
		loadingLeaderboards = StartCoroutine(CreateLeaderboards());
		SocialManager.ScoresRecieved -= OnScoresRecieved;
		waitingForScores = false;
	}

	public void SetLevel(int level)
	{
		// Changes are ignored while a request is pending, so a pending result is not mixed with a
		// new filter.
		if(waitingForScores)
			return;
		selectedLevel = (Level) level;
		RefreshLeaderboards();
	}

	public void SetCollection(int collection)
	{
		if(waitingForScores)
			return;
		selectedCollection = (LeaderboardCollection) collection;
		RefreshLeaderboards();
	}

	public void SetTopTab(int index)
	{
		if(waitingForScores)
			return;
		// Replaces the previous highlight with a new one under the chosen tab; the index must lie
		// within TopTabs.
		Destroy(PreviousHighlightTop);
		GameObject newHighlight = Instantiate<GameObject>(ActiveTabHighlightPrefab, TopTabs[index]);
		PreviousHighlightTop = newHighlight;
	}

	public void SetBottomTab(int index)
	{
		if(waitingForScores)
			return;
		Destroy(PreviousHighlightBottom);
		GameObject newHighlight = Instantiate<GameObject>(ActiveTabHighlightPrefab, BottomTabs[index]);
		PreviousHighlightBottom = newHighlight;
	}
}
