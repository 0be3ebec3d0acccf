/*
 * Holds the active level's data and resources and swaps them when the level changes. A change
 * starts an asynchronous resource load, and Update polls it. When the load is done, OnLevelChanged
 * unloads the old assets, records the last played level and refreshes ground, background and
 * camera. ChangeLevel either does this at once or wraps it in a camera-transition coroutine.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Handles changing levels, adjusting ground,
/// background and gameplay objects spawn points according to
/// level data 
/// </summary>
public class LevelManager : PersistentSingleton<LevelManager>
{
	public static Level CurrentLevel { get { return Instance.currentLevel; } }
	public static LevelData LevelData { get { return Instance.levelData; } }
	public static LevelResources LevelResources { get { return Instance.levelResources; } }
	/// <summary>
	/// Returns the level data's own list, so changes to it alter the stored checkpoints.
	/// </summary>
	public static List<CheckpointData> Checkpoints { get { return Instance.levelData.Checkpoints; } }

	private Level currentLevel;
	private Level requestedLevel;

	private LevelData levelData;
	private LevelResources levelResources;

	private ResourceRequest changeLevelRequest;
	private bool levelChangeRequested = false;
	public bool IsLevelLoading = false;

	public LevelEventHandler OnLevelSet;
	
	public override void Awake()
	{
		// Temporary fix to make sure level stays the same when you are on the player stats or upgrade screen 
		if (Instance == null)
		{
			// Only the first instance loads Industrial synchronously. Start then switches to the
			// saved level if it differs.
			Initialize(Level.Industrial);
		}

		base.Awake();
	}

	public void Start()
	{
		if (PersistentSingleton<PlayerData>.Instance.LastPlayedLevel != currentLevel)
		{
			ChangeLevel(PersistentSingleton<PlayerData>.Instance.LastPlayedLevel, false);
		}
	}

	void Update()
	{
		if (levelChangeRequested == true && changeLevelRequest.isDone == true)
		{
			OnLevelChanged();
			levelChangeRequested = false;
		}
	}

	private void Initialize(Level level)
	{
		currentLevel = level;

		levelResources = Resources.Load<LevelResources>("LevelData/Industrial");
		levelData = PersistentSingleton<GameDataManager>.Instance.Levels[currentLevel];
	}

	public void ChangeLevel(Level level, bool transition = true)
	{
		if (transition == true)
		{
			// A transitioned change requested during loading is dropped. The instant path below
			// has no such check.
			if (IsLevelLoading == false)
			{
				StartCoroutine(ChangeLevelCoroutine(level));
			}
		}
		else
		{
			SetLevel(level);
		}
	}

	private void SetLevel(Level level)
	{
		requestedLevel = level;
		levelChangeRequested = true;
		changeLevelRequest = Resources.LoadAsync<LevelResources>("LevelData/" + requestedLevel.ToString());


		// Listeners fire as soon as loading starts, before currentLevel, levelData or resources
		// are updated.
		if(OnLevelSet != null)
			OnLevelSet(level);
	}

	private IEnumerator ChangeLevelCoroutine(Level level)
	{
		IsLevelLoading = true;
		CameraScript.Instance.TransitionEffectOut();

		// Wait while camera is transitioning out
		while (CameraScript.Instance.isTransitioning)
		{
			yield return null;
		}

		// Start changing level
		SetLevel(level);

		// Wait while the level changes
		while (changeLevelRequest.isDone == false)
		{
			yield return null;
		}

		// Wait while camera is transitioning in
		while (CameraScript.Instance.isTransitioning)
		{
			yield return null;
		}
		// The flag stays set through the transition back in, so transitioned requests are ignored
		// for the whole sequence.
		IsLevelLoading = false;
	}

	private void OnLevelChanged()
	{
		// The old resources are released before the new asset is assigned. levelData is looked up
		// by level rather than taken from the loaded asset.
		Resources.UnloadAsset(levelResources);
		Resources.UnloadUnusedAssets();
		currentLevel = requestedLevel;
		PersistentSingleton<PlayerData>.Instance.LastPlayedLevel = currentLevel;
		levelResources = changeLevelRequest.asset as LevelResources;
		levelData = PersistentSingleton<GameDataManager>.Instance.Levels[currentLevel];

		Singleton<GroundGenerator>.Instance.Refresh();
		Singleton<BackgroundGenerator>.Instance.Refresh();
		CameraScript.Instance.TransitionEffectIn();
		CameraScript.Instance.BackgroundCamera.backgroundColor = LevelResources.BackgroundColor;
	}
}
