/*
 * Runs the game's play cycle. Start counts launches, loads settings, finds the player tank and
 * shows the intro screen. StartGame switches the state to GAME, records the start checkpoint and
 * distance, starts enemy and power-up generation and applies booster power-ups. FinishGame runs a
 * timed end sequence into EndGame, which records statistics, saves and shows the summary. Restart
 * and back-to-menu reload the active scene and use one-shot sceneLoaded handlers to set up again
 * once the new scene is in. The state field gates calls: StartGame does nothing while in GAME,
 * Pause acts only in GAME and Resume only in PAUSE.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameManager : PersistentSingleton<GameManager>
{
	public const bool UNLOCKALL = false;

	public enum GameState { INTRO, MENU, TUTORIAL, GAME, SUMMARY, PAUSE, ENDGAMESEQUENCE };
	public GameState state;
 
	public enum GameMode { STORY, ENDLESS };
	public GameMode Mode { get; private set; }

	public GameObject playerPrefab;

	[HideInInspector]
	public PlayerTank Player;
	
	[HideInInspector]
	public SettingsData settings;

	public bool isFirstRun = false;

    //Concerning rewarded ad
	public bool PlayerRevived { get; set; }
	public bool restartDisabled = false;

    //Powerup unlocked during last run
    public PowerUpData.PowerUpType? newlyUnlockedPowerup;

    //wyłączony hud
    public bool DisableHud { get; set; }

	[HideInInspector]
	public static Resolution DefaultResolution;
	static bool isDefaultResolutionSet = false;
	static string versionPrefix = "Alpha";
	public static string Version = "0.8.3";
	
	[HideInInspector]
	public static string CurrentDate;
	
	private HUDScreen hud;

	float runStartTime;
    //<-- Start gry
    float StartGameTime;

    [HideInInspector]
    public float spawnDistanceBeforeFirstCheckpoint = 24f;






	#region 2017 additions ==============================================================

	#region Intel popups & Skwarki
	
	/// <summary>
	/// Used by Story mode to prevent showing intel tutorial a second time if player restarts from menu
	/// </summary>
	public bool DisableIntelPopups { get; set; }
	
	/// <summary>
	/// Used by Story mode, to prevent showing skwarki a second time if player restarts from menu
	/// </summary>
	public bool DisableSkwarki { get; set; }

	#endregion

	#region Booster

	public bool IsBoosterUnlocked
	{
		// Unlocks once lifetime intel reaches the threshold read from the general settings sheet;
		// the threshold is exposed as a float, so the count is compared as a float.
		get { return PlayerData.TotalStatistics.intelCollected >= GlobalSettings.BoosterUnlockIntel; }
	} 

	public bool IsBoosterActive
	{
		// Active while permanent boost mode is on, or for BoosterDurationMinutes after the last
		// rewarded ad; with 5 minutes, an ad watched 3 minutes ago keeps it active and one watched
		// 6 minutes ago does not.
		get { return PersistentSingleton<PlayerData>.Instance.PermanentBoostMode || PersistentSingleton<PlayerData>.Instance.LastRewardedAdTime.AddMinutes(GlobalSettings.BoosterDurationMinutes) > DateTime.Now;}
	}

	public string BoosterTimer
	{
		get
		{
			// Permanent boost has no countdown, so the display text is empty.
			if (PersistentSingleton<PlayerData>.Instance.PermanentBoostMode)
				return string.Empty;

			TimeSpan timer = new TimeSpan(0, (int)GlobalSettings.BoosterDurationMinutes, 0);
			// Remaining time is the full duration minus the time elapsed since the ad: 5 minutes
			// minus 1m20s leaves 3m40s, and TotalMinutes 3.67 floors to 3, giving "03:40".
			timer -= DateTime.Now.Subtract(PersistentSingleton<PlayerData>.Instance.LastRewardedAdTime);
	
			return Mathf.FloorToInt((float)timer.TotalMinutes).ToString("00") + ":" + timer.Seconds.ToString("00"); 
		}
	}

	#endregion

	#endregion






	#region Monobehaviour ===================================================================================
	void OnGUI()
	{
	}




	public override void Awake()
	{
		// The base singleton Awake runs before Instance is read below.
		base.Awake();
		// Subscribing here makes OnSceneLoaded run on every scene load for as long as this object
		// lives.
		if (GameManager.Instance != null)
			GameManager.Instance.InitializePlayer();
			
		//Without DestroyOnLoad!
		SceneManager.sceneLoaded += OnSceneLoaded;
	}
	
	public void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		// Runs after every load, including the scene reloads done by restart and back-to-menu, to
		// free assets nothing references any more.
		Resources.UnloadUnusedAssets();
		Debug.Log("Removed unused assets");
	}
	
	// Use this for initialization
	void Start()
	{




		// A missing TimesLaunched key marks the first launch on this device, and that is the only
		// case that sets isFirstRun.
		if (PlayerPrefs.HasKey("TimesLaunched"))
		{
			PlayerPrefs.SetInt("TimesLaunched", PlayerPrefs.GetInt("TimesLaunched") + 1);
		}
		else
		{
			PlayerPrefs.SetInt("TimesLaunched", 1);
			isFirstRun = true;
		}


		state = GameState.INTRO;

		Mode = GameMode.STORY;
		CurrentDate = MyUtils.DateToString(DateTime.Now);

		// InitializePlayer has to come first because it fills Player, which DisableFunctions needs
		// to keep the tank inactive during the intro.
		InitializePlayer();
		Initialize();
		Player.DisableFunctions(true);
		
		// Turns "0.8.3" into "Alpha 0.8.3".
		Version = versionPrefix + " " + Version;
		
		hud = ScreenManager.GetScreen<HUDScreen>();

		ScreenManager.ShowScreen<IntroScreen>();
	}
	







	/// <summary>
	/// Called at startup and again after returning to the menu.
	/// </summary>
	void Initialize()
	{
		Application.targetFrameRate = 60;
		
		//Default is set only once, while game is initialized
		if (!isDefaultResolutionSet)
		{
			// The static flag captures the native resolution only once per process, so later
			// quality changes always scale from it and never from an already scaled size.
			DefaultResolution = Screen.currentResolution;
			isDefaultResolutionSet = true;
			UpdateResolution();
		}
		
        // A stored version of -1 means no version was saved; SaveAll writes the SettingsData
        // string back.
        settings = SettingsData.DeserializeData(PlayerPrefs.GetString("SettingsData"), PlayerPrefs.GetInt("SettingsDataVersion", -1));

		UpdateResolution();
			
		CameraScript.ApplySettings();
        AnalyticsManager.Initialize();

    }
	
	void InitializePlayer()
	{
		// The tank is looked up again after each scene load, because a reload replaces the scene's
		// objects.
		Player = FindObjectOfType<PlayerTank>();
		Physics2D.gravity = new Vector2(0, -9.81f);

		System.GC.Collect();

	}

    void OnApplicationPause(bool pauseStatus)
    {
    }

    void OnApplicationQuit ()    
	{
		// Quitting saves player data and settings.
		SaveAll();
	}





	#endregion
	
	#region Public functions ================================================================================
	
	/// <summary>
	/// Główna funkcja początkująca rozgrywkę.
	/// </summary>
	public void StartGame(GameMode mode)
	{
		// The guard stops a second call during a run from starting it again.
		if (state != GameState.GAME)
		{
			Mode = mode;

			// A saved checkpoint equal to the last index forces ENDLESS whatever mode was asked
			// for; with 5 checkpoints, index 4 switches the mode.
			if (PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex == LevelManager.Checkpoints.Count - 1)
				Mode = GameMode.ENDLESS;
			
			CurrentDate = MyUtils.DateToString(DateTime.Now);
			
			InputManager.Unlock();
			// The camera switches only when starting from the menu or tutorial; from any other
			// state the camera mode is left as it is.
			if (state == GameState.MENU || state == GameState.TUTORIAL)
				CameraScript.ChangeMode(CameraScript.CameraMode.Game);
			
			AudioManager.PlayJingle("game_new");

			ScreenManager.HideScreen<TutorialScreen>();


			ScreenManager.ShowScreen<StreakScreen>();
			ScreenManager.ShowScreen<SpeechBubblesScreen>();
			
			PersistentSingleton<GameManager>.Instance.PlayerRevived = false;
			PlayerData.currentCheckpointsInaRow = 0;
			// Keeps the level's best distance from before this run, plus the start checkpoint and
			// position, so the run can be measured against them later.
			PlayerData.previousBestDistance = PersistentSingleton<PlayerData>.Instance.TopDistance[LevelManager.CurrentLevel];

			PlayerData.startCheckpointIndex = PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex;
			PlayerData.startDistance = Player.transform.position.x;
			PlayerData.startCheckpointPosition = LevelManager.Checkpoints[PlayerData.startCheckpointIndex].Distance;

			// Past the first checkpoint, the start position moves back before the checkpoint. With
			// the default 24 and a checkpoint at 300, that gives 286 from the menu or tutorial and
			// 276 otherwise; at index 0 the HUD is shown at once.
			if (PlayerData.startCheckpointIndex > 0)
			{
				if (state == GameState.MENU || state == GameState.TUTORIAL)
					PlayerData.startCheckpointPosition -= spawnDistanceBeforeFirstCheckpoint - 10;
				else
					PlayerData.startCheckpointPosition -= spawnDistanceBeforeFirstCheckpoint;
			}
			else
			{
				ScreenManager.ShowScreen<HUDScreen>();
			}

			if (state == GameState.MENU || state == GameState.TUTORIAL)
				EnemyManager.StartGeneratingEnemies(-2f);
			else
				EnemyManager.StartGeneratingEnemies(15f);

			PowerUpsManager.StartGeneratingPowerUps();
			InteractablesManager.Initialize();
			
			// The state becomes GAME only after setup; runStartTime feeds the elapsed times in
			// SetCheckpoint and EndGame.
			state = GameState.GAME;
			runStartTime = Time.time;
			// The record check runs only when a best distance for this level already exists.
			if(PersistentSingleton<PlayerData>.Instance.TopDistance[LevelManager.CurrentLevel] > 0)
				FindObjectOfType<GroundGenerator>().CheckRecord();


			//BOOSTER -------------------------
			if (IsBoosterActive)
			{
				// Each configured booster power-up is applied at the player's unlocked level for
				// it.
				foreach (PowerUpData.PowerUpType powerup in GlobalSettings.BoosterPowerupsOnStart)
					Singleton<PowerUpsManager>.Instance.ApplyPowerUp(powerup, PlayerData.powerUpsData[powerup].UnlockedLevel, true);
				
				ApplyBonusHP();

			}

            StartGameTime = Time.time;
            SocialManager.Instance.GetScores(LevelManager.CurrentLevel, GooglePlayGames.BasicApi.LeaderboardCollection.Social);
            AnalyticsManager.SendEvent(AnalyticsEventType.GameStart);

        }
    }
	
	/// <summary>
	/// Setting the timestamp to now starts a fresh window for IsBoosterActive and BoosterTimer, and
	/// the bonus HP is granted at once.
	/// </summary>
	public void ActivateBooster()
	{
		PersistentSingleton<PlayerData>.Instance.LastRewardedAdTime = DateTime.Now;
		
		ApplyBonusHP();
	}

	public void ApplyBonusHP()
	{
		if (GlobalSettings.BoosterBonusHP)
		{
			// Raises HP only from 1 or less, so 1 becomes 2 and 3 stays 3.
			if (Player.HP <= 1)
				Player.HP++;
		}
	}
	
	public void FinishGame()
	{
		// The coroutine yields right away for 2 seconds, so UnlockLevel and its save finish before
		// the end sequence goes on.
		StartCoroutine(EndGameSequence());

		UnlockLevel();
	}

	void UnlockLevel()
	{
		Level currentLevel = LevelManager.CurrentLevel;

		// Finishing Tundra or Industrial marks Swamp as recently unlocked and saves.
		if (currentLevel == Level.Tundra || currentLevel == Level.Industrial)
		{
			PersistentSingleton<PlayerData>.Instance.LevelUnlockStates[Level.Swamp] = UnlockState.RecentlyUnlocked;
			SaveAll();
		}
	}


	IEnumerator EndGameSequence()
	{
		// During this wait the state is not GAME, so Pause does nothing.
		state = GameState.ENDGAMESEQUENCE;
		yield return new WaitForSeconds(2);
		
		CameraScript.ChangeMode(CameraScript.CameraMode.End);
		
		Player.DisableFunctions(true);
		
		PlayerData.currentDistance = LevelManager.Checkpoints.Last().Distance;
		// The run counts as reaching the last checkpoint, and the top distance is updated when the
		// run equals or beats it.
		if (PlayerData.currentDistance >= PersistentSingleton<PlayerData>.Instance.TopDistance[LevelManager.CurrentLevel])
		{
			PersistentSingleton<PlayerData>.Instance.TopDistance[LevelManager.CurrentLevel] = PlayerData.currentDistance;
		}
		
		EndGame();
	}

	/// <summary>
	/// Called at the end of the end sequence; it can also be called directly.
	/// </summary>
	public void EndGame()
	{

		InputManager.Lock();
		
		state = GameState.SUMMARY;
		

		// The counter is raised before the check below, so gamesPlayed of 1 or less means this is
		// the first recorded game.
		PlayerData.TotalStatistics.gamesPlayed++;
		float timeTaken = Time.time - runStartTime;

		PlayerData.TotalStatistics.timePlayed += timeTaken;

        // Submits the stored top distance for the level, not this run's distance.
        PersistentSingleton<SocialManager>.Instance.SubmitScore(LevelManager.CurrentLevel, PersistentSingleton<PlayerData>.Instance.TopDistance[LevelManager.CurrentLevel]);

        if (PlayerData.TotalStatistics.gamesPlayed <= 1)
        {
            AnalyticsManager.SendEvent(AnalyticsEventType.FirstGameEnd, timeTaken);
        }
        else
        {
            AnalyticsManager.SendEvent(AnalyticsEventType.GameEnd, timeTaken);
        }

        SaveAll();	
		// Saving happens before the summary coroutine starts.
		StartCoroutine(ShowSummary());
	}

	public void SetCheckpoint(int index)
	{
		float time = Time.time - runStartTime;
		// The streak counter was reset in StartGame; the stored index sets where the next
		// StartGame begins.
		PlayerData.currentCheckpointsInaRow++;
		PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex = index;
        AnalyticsManager.SendEvent(AnalyticsEventType.CheckpointReached, time);
    }
	
	IEnumerator ShowSummary()
	{
		AudioManager.PlayJingle("game_summary");
		// Waits 1.5 seconds of scaled time after the jingle before the summary appears.
		yield return new WaitForSeconds(1.5f);
		ScreenManager.ShowScreen<SummaryScreen>();
	}

	public void BackToMenu()
	{
		Debug.Log("!$! GameManager BackToMenu =============================================");
		StartCoroutine(BackToMenu_Coroutine());
	}

	IEnumerator BackToMenu_Coroutine()
	{
		SaveAll();
		
		InputManager.Unlock();
		// The time scale is reset before the reload, so coming back from a paused game does not
		// load with time stopped.
		Time.timeScale = 1;
		
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
		// LoadScene finishes on a later frame, so the handler added after the call still runs;
		// OnBackToMenu then removes itself.
		SceneManager.sceneLoaded += OnBackToMenu;

		AudioManager.StopAllLoopingSounds();

		yield return null;

	}

	public IEnumerator DelayedBack(float time)
	{
		// Time scale must be 1 here, or WaitForSeconds would never end while paused; the total
		// wait is time plus 0.5 seconds.
		Time.timeScale = 1;
		yield return new WaitForSeconds(time);
		
		yield return new WaitForSeconds(0.5f);
		
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}
	
	public void RestartGame()
	{
		Debug.Log("!$! GameManager RestartGame ================================================");
		RestartLevel();
		SaveAll();
	}


    /// <summary>
    /// Both ad callbacks ignore the result and the placement.
    /// </summary>
    void OnAdResult(ShowResult result, AdType adType, PlacementState placement)
    {
        RestartLevel();
    }

    void OnAdResultMenu(ShowResult result, AdType adType, PlacementState placement)
    {
        StartCoroutine(BackToMenu_Coroutine());
    }


    void RestartLevel()
	{
		ScreenManager.GetScreen<ProcessingScreen>().Hide();
		// Clears a pause before reloading.
		Instance.Resume();
		
		SaveAll();
		
		Time.timeScale = 1;
		// OnGameRestarted runs when this async load completes.
		SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);
		SceneManager.sceneLoaded += OnGameRestarted;
		
		Debug.Log("Loading level...");
	}
	
	void OnGameRestarted(Scene scene, LoadSceneMode mode)
	{
		PersistentSingleton<TransitionManager>.Instance.FadeIn(0);

        	
        // Finds the new scene's tank and starts again in the previous Mode; removing the handler
        // afterwards stops later loads from restarting the game.
        InitializePlayer();
		StartGame(Mode);

        Time.timeScale = 1;
        ScreenManager.HideScreen<MenuScreen>();

		SceneManager.sceneLoaded -= OnGameRestarted;
		Debug.Log("Level loaded!");
	}
	
	void OnBackToMenu(Scene scene, LoadSceneMode mode)
	{
		SaveAll();
		// Reloads the settings into the new scene before the state becomes MENU, which StartGame
		// checks for the camera switch and the spawn offsets.
		Initialize();

		state = GameState.MENU;
		PersistentSingleton<TransitionManager>.Instance.FadeIn(0);
		ScreenManager.ShowScreen<MenuScreen>();
		SceneManager.sceneLoaded -= OnBackToMenu;
	}

	public void Pause()
	{
		if (state == GameState.GAME)
		{
			// Input is reset so held controls do not stay active after the game resumes.
			TankInputManager.InstanceTIM.ResetInput();
			Instance.Player.ResetInput();

			ScreenManager.ShowScreen<PauseScreen>();
			Time.timeScale = 0;
			InputManager.Lock();

			state = GameState.PAUSE;
		}
	}
	
	public void DelayedResume(float delay)
	{
		StartCoroutine(DelayResume(delay));
	}
	
	/// <summary>
	/// Raises the time scale from 0 to 1 over the delay in unscaled time; with a delay of 2, it is
	/// 0.25 after 0.5 seconds and 0.75 after 1.5 seconds. A delay of 0 skips the loop.
	/// </summary>
	IEnumerator DelayResume(float delay)
	{
		ScreenManager.HideScreen<PauseScreen>();
		float t = Time.unscaledTime + delay;
		Resume();
		
		while (Time.unscaledTime < t)
		{
			Time.timeScale = Mathf.Clamp01(1f - ((t - Time.unscaledTime) / delay));
			yield return null;
			
		}
		Time.timeScale = 1;
	}

	public void Resume()
	{
		if (state == GameState.PAUSE)
		{
			ScreenManager.HideScreen<PauseScreen>();
			Time.timeScale = 1;
			InputManager.Unlock();
			
			state = GameState.GAME;
		}
	}

	public void QuitGame()
	{
		Debug.Log("Quitting");
		Application.Quit();
	}

	//HQ
	public void ChangeTankRider(TankRider.Type tankRiderType)
	{
		// A rider can be chosen when its unlock count is above zero or permanent boost is on;
		// without a spawned tank, only the choice is stored.
		if (PersistentSingleton<PlayerData>.Instance.UnlockedRiders[tankRiderType] > 0 || PersistentSingleton<PlayerData>.Instance.PermanentBoostMode)
		{
			PlayerData.TankRiderType = tankRiderType;

            if (Player != null)
            {
                Player.ChangeRider(tankRiderType);
            }
		}
    }
	
	public void SaveAll()
	{
        // Writes player data, then all settings as one string.
        PersistentSingleton<PlayerData>.Instance.SaveAllData();

		//SettingsData - obecnie w jednym stringu przechowywane z wszystkim
		PlayerPrefs.SetString("SettingsData", settings.SerializeData());
	}

	#region Settings
	
	public void UpdateResolution()
	{
		float mult = 1;
		// VisualQuality 0 scales the native resolution to 75%, so 1920x1080 becomes 1440x810; any
		// other value keeps it at full size, always fullscreen.
		if (settings.VisualQuality == 0)
			mult = 0.75f;
		
		Screen.SetResolution((int)(DefaultResolution.width * mult), (int)(DefaultResolution.height * mult), true);
	}
	
	public void ChangeVisualQuality()
	{
		// These settings are only incremented here; nothing in this class wraps or limits them.
		settings.VisualQuality += 1;
		UpdateResolution();
	}
	
	public void ChangePostProcessQuality()
	{
		settings.PostProcessQuality += 1;
		CameraScript.ApplySettings();
	}
	
	public void ChangeBackgroundQuality()
	{
		settings.BackgroundQuality += 1;
		BackgroundGenerator.ApplySetttings();
	}
	
	public void ChangeFilmEffect()
	{
		settings.FilmEffect += 1;
		CameraScript.ApplySettings();
	}

	#endregion
	#endregion
}
