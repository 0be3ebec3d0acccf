/*
 * Tracks the timed power-ups held by the player tank, spawns pickups ahead of the player, applies
 * and reverts each power-up's effect, and computes intel unlock progress. Active power-ups live in
 * four parallel lists (type, level, lock flag, remaining time) that stay index-aligned: AddPowerUp
 * appends to all four and DisablePowerUp removes the same index from all four. ApplyPowerUp
 * switches the effect on and schedules one DisablePowerUp coroutine per application, and a
 * per-type counter lets only the last pending disable revert the effect. Update counts the timers
 * down during the GAME state and shows an end animation over the player near expiry.
 * StartGeneratingPowerUps relies on the pickup prefab that Start loads.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

public class PowerUpsManager : Singleton<PowerUpsManager>
{
	/// <summary>
	/// Found once in Awake; ApplyPowerUp does nothing while it is null, and DisablePowerUp then
	/// skips reverting effects but still clears the list entries.
	/// </summary>
	PlayerTank player;
	Transform cameraTransform;
	/// <summary>
	/// Offset added to the player's x, not the camera's, to place new pickups.
	/// </summary>
	private float spawnDistanceFromCamera = 25f;
	Vector2 spawnPosition;
	GameObject powerUpPrefab;
	[HideInInspector]
	public List<PowerUpData.PowerUpType> activePowerUps;
	[HideInInspector]
	public List<int> activePowerUpLevels;
	/// <summary>
	/// Indexed by (int)PowerUpType; counts applications whose DisablePowerUp has not yet run.
	/// </summary>
	List<int> activePowerUpsCount;
	[HideInInspector]
	public List<float> activePowerUpTimes;
	[HideInInspector]
	public List<bool> powerUpsLoock;

	[HideInInspector]
	public List<DestroyableObject> objectsHitByMEGun;
	/// <summary>
	/// Traveled distance at which the next pickup may spawn; raised after each spawn.
	/// </summary>
	int nextPowerupDistance = 3;
	public int PowerupSpawnDistance = 125;

	/// <summary>
	/// Position in unlockedPowerUpList of the last spawn, or -1 before the first.
	/// </summary>
	int lastSpawnedIndex = -1;

	[HideInInspector]
	public List<PowerUpData> unlockedPowerUpList;
	[HideInInspector]
	public List<PowerUpLevelData> SortedPowerupLevelData;
	#region animations
	ObjectPool endAnimationPool;
	Dictionary<PowerUpData.PowerUpType, PowerUpEndAnimation> endAnimations;
	/// <summary>
	/// Number of end animations before the latest one was added, used as its horizontal slot.
	/// </summary>
	int endAnimationsCount;
	#endregion

	#region powerupsupdate
	public override void Awake()
	{
		base.Awake();
		activePowerUpLevels = new List<int>();
		activePowerUps = new List<PowerUpData.PowerUpType>();
		// Thirteen zeroed counters, so each power-up type cast to int indexes straight into it.
		activePowerUpsCount = new List<int>(new int[13]);
		powerUpsLoock = new List<bool>();
		spawnPosition = new Vector2();
		player = FindObjectOfType<PlayerTank>();
		cameraTransform = CameraScript.Instance.transform;
		objectsHitByMEGun = new List<DestroyableObject>();
		unlockedPowerUpList = new List<PowerUpData>();
		SortedPowerupLevelData = new List<PowerUpLevelData>();
		foreach (PowerUpData p in PlayerData.powerUpsData.Values)
		{
			// Unlock state is refreshed from total intel first; an UnlockedLevel of -1 keeps the
			// power-up out of the spawn list.
			p.UpdateUnlock(PlayerData.TotalStatistics.intelCollected);
			if (p.UnlockedLevel > -1)
				unlockedPowerUpList.Add(p);
			SortedPowerupLevelData.AddRange(p.levelData);
		}
		SortedPowerupLevelData = SortedPowerupLevelData.OrderBy(s => s.RequiredIntel).ToList();
    }
	private void Start()
	{
        powerUpPrefab = ResourcesManager.Instance.PowerupPickup;
		endAnimationPool = new ObjectPool(ResourcesManager.Instance.PowerupEndAnimation.gameObject, null);
		endAnimations = new Dictionary<PowerUpData.PowerUpType, PowerUpEndAnimation>();
	}

	public new void Update()
	{
		if (GameManager.Instance.state == GameManager.GameState.GAME)
			UpdateTimers();
	}

	void UpdateTimers()
	{
		for (int i = 0; i < activePowerUpTimes.Count; i++)
		{
			// Only positive times count down, so -1 stays fixed; a timer may dip slightly below
			// zero before its coroutine removes it.
			if (activePowerUpTimes[i] > 0)
			{
				activePowerUpTimes[i] -= Time.deltaTime;
			}
			// Example: with an animation length of 2, a time of 1.5 spawns the animation once;
			// later frames only reset its rotation, keeping it upright while parented to the
			// turning player.
			if (activePowerUpTimes[i] != -1 && activePowerUpTimes[i] < ResourcesManager.Instance.PowerupEndAnimation.AnimationLenght)
			{
				if (!endAnimations.ContainsKey(activePowerUps[i]))
				{
					endAnimationsCount = endAnimations.Count;
					endAnimations.Add(activePowerUps[i], endAnimationPool.Spawn().GetComponent<PowerUpEndAnimation>());
					endAnimations[activePowerUps[i]].transform.parent = GameManager.Instance.Player.transform;
					// Each new animation sits one unit further left: the first at x 0, the next at
					// x -1.
					endAnimations[activePowerUps[i]].transform.localPosition = new Vector3(-endAnimationsCount, 3.5f, 0);
					endAnimations[activePowerUps[i]].transform.localScale = Vector3.one;
					endAnimations[activePowerUps[i]].transform.rotation = Quaternion.identity;
					endAnimations[activePowerUps[i]].Play(PlayerData.powerUpsData[activePowerUps[i]].levelData[activePowerUpLevels[i]].IconName);
				}
				else
				{
					endAnimations[activePowerUps[i]].transform.rotation = Quaternion.identity;
				}
			}
			else if (endAnimations.ContainsKey(activePowerUps[i]))
			{
				endAnimations.Remove(activePowerUps[i]);
				endAnimationsCount = endAnimations.Count;
			}
		}
		// Once nothing is active, any remaining entries are cleared.
		if (activePowerUpTimes.Count == 0 && endAnimationsCount > 0)
		{
			endAnimations.Clear();
			endAnimationsCount = endAnimations.Count;
		}
	}

	public static void StartGeneratingPowerUps()
	{
		// Each call starts another endless spawn loop.
		Instance.StartCoroutine(Instance.SpawnPowerUp());
	}

	IEnumerator SpawnPowerUp()
	{
		while (true)
		{
			if ((nextPowerupDistance <= PlayerData.currentTraveledDistance) &&
				 GameManager.Instance.state == GameManager.GameState.GAME)
			{
				// Uses the second-to-last checkpoint when the last lies more than 40 beyond the
				// current distance, otherwise the third-to-last, and spawns only once the player
				// is past it.
				if (LevelManager.Checkpoints[LevelManager.Checkpoints.Last().Distance > PlayerData.currentDistance+40 ? LevelManager.Checkpoints.Count - 2 : LevelManager.Checkpoints.Count - 3].Distance < PlayerData.currentDistance )
				{
					if (unlockedPowerUpList.Count > 0)
					{
						int index = 0;
						// After the first spawn the previous index is handed to
						// Utils.RandomExcept; the first spawn draws from the whole list.
						if (lastSpawnedIndex != -1)
							index = Utils.RandomExcept(0, unlockedPowerUpList.Count(), lastSpawnedIndex);
						else
							index = UnityEngine.Random.Range(0, unlockedPowerUpList.Count());
						PowerUpData data = null;
						// A newly unlocked power-up is spawned once ahead of the random pick and
						// the flag is cleared; if it is not in the unlocked list the random pick
						// is used.
						if (GameManager.Instance.newlyUnlockedPowerup != null)
						{
							data = unlockedPowerUpList.FirstOrDefault(s => s.type == GameManager.Instance.newlyUnlockedPowerup);
							if (data == null)
								data = unlockedPowerUpList.ElementAt(index);
							GameManager.Instance.newlyUnlockedPowerup = null;
						}
						else
							data = unlockedPowerUpList.ElementAt(index);
						GameObject powerup = Instantiate(powerUpPrefab);

						spawnPosition.x = GameManager.Instance.Player.transform.position.x + spawnDistanceFromCamera;
						spawnPosition.y = cameraTransform.position.y + 50;
						// Finds the ground below a point 50 above the camera and the ceiling above
						// a point 50 below it, each ray reaching 100 units.
						RaycastHit2D firstHitDown = Physics2D.Raycast(spawnPosition, -Vector2.up, 100, 1 << LayerMask.NameToLayer("GROUND"));
						spawnPosition.y = cameraTransform.position.y - 50;
						RaycastHit2D firstHitUp = Physics2D.Raycast(spawnPosition, Vector2.up, 100, 1 << LayerMask.NameToLayer("CEILING"));
						float maxRange;

						// Free height minus a 3-unit margin, capped at 4. Example: ground at 0 and
						// ceiling at 5 give maxRange 2, so the pickup lands between y 1.5 and 3.5;
						// a ceiling at 2 gives 0 and y 1.5.
						if (firstHitUp.point.y - firstHitDown.point.y - 3 > 0)
							maxRange = Mathf.Min(firstHitUp.point.y - firstHitDown.point.y - 3f, 4f);
						else
							maxRange = 0;
						spawnPosition.y = UnityEngine.Random.Range(0, maxRange) + firstHitDown.point.y + 1.5f;
						powerup.transform.position = spawnPosition;
						powerup.GetComponent<PowerUp>().Inititialize(data.type, data.UnlockedLevel, this);
						// The interval doubles while only one power-up is unlocked. Example: 125
						// with a booster scale of 0.5 truncates to 62, then 124 with a single
						// unlocked power-up.
						if (GameManager.Instance.IsBoosterActive)
							nextPowerupDistance += (int)(PowerupSpawnDistance * (GlobalSettings.BoosterSpawnInterval)) * (unlockedPowerUpList.Count > 1 ? 1 : 2);
						else
							nextPowerupDistance += PowerupSpawnDistance * (unlockedPowerUpList.Count > 1 ? 1 : 2);
						lastSpawnedIndex = index;
						// Pauses a second after a spawn; otherwise the condition is checked once
						// per frame.
						yield return new WaitForSeconds(1f);
					}
				}
			}
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// The level is stored before CurrentDuration is read, so the timer matches the applied level.
	/// </summary>
	void AddPowerUp(PowerUpData.PowerUpType type, int level)
	{
		PlayerData.powerUpsData[type].UnlockedLevel = level;
		activePowerUps.Add(type);
		activePowerUpLevels.Add(level);
		powerUpsLoock.Add(false);
		activePowerUpTimes.Add(PlayerData.powerUpsData[type].CurrentDuration());
	}

	public void ApplyPowerUp(PowerUpData.PowerUpType type, int level, bool disableTutorial = false)
	{
		if (player == null)
			return;

		// For a new type with every slot full, the first unlocked entry is disabled with time 0,
		// which runs to completion inside StartCoroutine before AddPowerUp appends; if all entries
		// are locked nothing is applied.
		if (!activePowerUps.Contains(type))
		{
			if (activePowerUps.Count >= PlayerData.maxPowerUpsCount)
			{
				if (!powerUpsLoock.Contains(false))
					return;
				else
				{
					for (int i = 0; i < activePowerUps.Count; i++)
					{
						if (!powerUpsLoock[i])
						{
							StartCoroutine(DisablePowerUp(activePowerUps[i], 0f));
							AddPowerUp(type, level);
							break;
						}
					}
				}
			}
			else
				AddPowerUp(type, level);
		}
		else
		{
			// Only the timer is refreshed; the earlier DisablePowerUp coroutine still runs but
			// merely decrements the counter.
			activePowerUpTimes[activePowerUps.IndexOf(type)] = PlayerData.powerUpsData[type].CurrentDuration();
		}

		
		ScreenManager.GetScreen<HUDScreen>().UpdatePowerUps();

		ScreenManager.GetScreen<HUDScreen>().ShowPowerUpName(PlayerData.powerUpsData[type], disableTutorial);

		float time = PlayerData.powerUpsData[type].CurrentDuration();
		switch (type)
		{
			case PowerUpData.PowerUpType.FORCE_FIELD:
				player.shieldLife = PlayerData.powerUpsData[PowerUpData.PowerUpType.FORCE_FIELD].CurrentSpecialValue();
				player.ForceField = true;
				AudioManager.PlaySound("powerup_forcefield_activate");
				AudioManager.PlaySound("powerup_forcefield_loop", true);
				break;
			case PowerUpData.PowerUpType.RAPID_FIRE:
				// Example: a special value of 2 gives a rapidFire of 1.
				player.rapidFire = 0.5f * PlayerData.powerUpsData[type].CurrentSpecialValue();
				break;
			case PowerUpData.PowerUpType.MULTI_BARREL:
				player.NumberOfBarrels = (int)PlayerData.powerUpsData[type].CurrentSpecialValue();
				break;
			case PowerUpData.PowerUpType.LASER:
				player.EnableLaser(true);
				AudioManager.PlaySound("powerup_laser_activate");
				AudioManager.PlaySound("powerup_laser_loop",true);
				break;
			case PowerUpData.PowerUpType.DOUBLE_JUMP:
				player.maxJumpCount = (int)PlayerData.powerUpsData[type].CurrentSpecialValue();
				player.EnableDoubleJumpFX(true);
				break;
			case PowerUpData.PowerUpType.SMASH:
				player.activeSmash = true;
				break;
			case PowerUpData.PowerUpType.BOMBARD:
				player.activeDropBomb = true;
				break;
			case PowerUpData.PowerUpType.MUSHROOM:
				// Checked before the counter is incremented at the end, so repeat pickups do not
				// grow the tank or cut its speed again.
				if (activePowerUpsCount[(int)PowerUpData.PowerUpType.MUSHROOM] == 0)
				{
					StartCoroutine(EnableMushroom());
				}
				break;
			case PowerUpData.PowerUpType.BIG_BULLET:
                player.activeBigBullet = true;
				break;
			case PowerUpData.PowerUpType.GUNBLADE:
				if (activePowerUpsCount[(int)type] == 0)
				{
					player.GunBlade = true;
				}
				break;
			case PowerUpData.PowerUpType.BALLOONS:
				player.activeBaloons = true;
				AudioManager.PlaySound("powerup_balloons_activate");
				break;
			case PowerUpData.PowerUpType.MASS_EFFECT:
				player.ActiveMassEffectGun = true;
				AudioManager.PlaySound("powerup_mass_effect_activate");
				break;
			case PowerUpData.PowerUpType.DASH:
				break;
		}
		// A duration of -1 schedules no disable.
		if (time != -1)
			StartCoroutine(DisablePowerUp(type, time));
		activePowerUpsCount[(int)type]++;
	}

	/// <summary>
	/// Speed is divided by the scale at once; the size and lift follow 0.2 seconds later only if
	/// the mushroom is still active. Example: scale 2 halves speed, doubles size and raises the
	/// tank 1.2 units.
	/// </summary>
	IEnumerator EnableMushroom()
	{
		float shroomSpecialValue = PlayerData.powerUpsData[PowerUpData.PowerUpType.MUSHROOM].CurrentSpecialValue();
		AudioManager.PlaySound(player.transform.position, "powerup_mushroom_grow");
		Instantiate(PersistentSingleton<EffectsManager>.Instance.MushroomFx, PersistentSingleton<GameManager>.Instance.Player.fxCenter, false);
		player.MushroomScale = shroomSpecialValue;
		player.targetSpeed /= player.MushroomScale;
		yield return new WaitForSeconds(0.2f);
		if (activePowerUps.Contains(PowerUpData.PowerUpType.MUSHROOM))
		{
			player.transform.localScale = Vector3.one * player.MushroomScale;
			player.transform.position += new Vector3(0, 0.6f * player.MushroomScale);
		}
	}
	#endregion

	/// <summary>
	/// Time 0 zeroes the counter and removes the entry at once; a timed call decrements and reverts
	/// only at zero. Example: picked up twice, the count is 2, the first timer leaves 1 and changes
	/// nothing, and the second reverts the effect.
	/// </summary>
	public IEnumerator DisablePowerUp(PowerUpData.PowerUpType type, float time)
	{
		if (time != 0)
			yield return new WaitForSeconds(time);
		if (activePowerUpsCount[(int)type] > 0)
		{
			activePowerUpsCount[(int)type]--;
			if (time == 0)
				activePowerUpsCount[(int)type] = 0;
			if (activePowerUpsCount[(int)type] == 0)
			{
				if (player != null)
				{
					switch (type)
					{
						case PowerUpData.PowerUpType.FORCE_FIELD:
							player.ForceField = false;
							AudioManager.StopLoopingSound("powerup_forcefield_loop");
							break;
						case PowerUpData.PowerUpType.RAPID_FIRE:
							player.rapidFire = 0;
							for (int i = 0; i < player.rapidAlfa.Count; i++)
							{
								player.rapidAlfa[i] = 0;
							}
							break;
						case PowerUpData.PowerUpType.MULTI_BARREL:
							player.NumberOfBarrels = 1;
							break;
						case PowerUpData.PowerUpType.LASER:
							player.EnableLaser(false);
							AudioManager.StopLoopingSound("powerup_laser_loop");
							break;
						case PowerUpData.PowerUpType.DOUBLE_JUMP:
							player.maxJumpCount = 1;
							player.EnableDoubleJumpFX(false);
							break;
						case PowerUpData.PowerUpType.SMASH:
							player.activeSmash = false;
							break;
						case PowerUpData.PowerUpType.BOMBARD:
							player.activeDropBomb = false;
							break;
						case PowerUpData.PowerUpType.MUSHROOM:
							player.transform.localScale = Vector3.one;
							// Multiplying by the current special value undoes the division made in
							// EnableMushroom.
							player.targetSpeed *= PlayerData.powerUpsData[type].CurrentSpecialValue();
							AudioManager.PlaySound(player.transform.position, "powerup_mushroom_shrink");
							player.MushroomScale = 1;
							Instantiate(PersistentSingleton<EffectsManager>.Instance.MushroomFx, PersistentSingleton<GameManager>.Instance.Player.fxCenter, false);
							break;
						case PowerUpData.PowerUpType.BIG_BULLET:
							player.activeBigBullet = false;
							break;
						case PowerUpData.PowerUpType.GUNBLADE:
							player.GunBlade = false;
							break;
						case PowerUpData.PowerUpType.BALLOONS:
							player.activeBaloons = false;
							break;
						case PowerUpData.PowerUpType.MASS_EFFECT:
							player.ActiveMassEffectGun = false;
							AudioManager.StopLoopingSound("powerup_mass_effect_charge");
							break;
						default:
							break;
					}
				}
				// IndexOf is evaluated while the type is still in activePowerUps, so all three
				// removals hit the same index before the type itself is removed.
				powerUpsLoock.RemoveAt(activePowerUps.IndexOf(type));
				activePowerUpTimes.RemoveAt(activePowerUps.IndexOf(type));
				activePowerUpLevels.RemoveAt(activePowerUps.IndexOf(type));
				activePowerUps.Remove(type);
				if (endAnimations.ContainsKey(type))
				{
					if (endAnimations[type] != null)
						if (endAnimations[type].gameObject != null)
							endAnimations[type].gameObject.SetActive(false);
					endAnimations.Remove(type);
				}
				ScreenManager.GetScreen<HUDScreen>().UpdatePowerUps();
			}
		}
	}
	#region IntelPowerupStuff
	/// <summary>
	/// Returns the first level not yet reached with the current intel, or -1 when every level is
	/// reached.
	/// </summary>
	public int GetNextPowerupIndex()
	{
		for (int i = 0; i < SortedPowerupLevelData.Count; i++)
		{
			if (PlayerData.TotalStatistics.intelCollected < SortedPowerupLevelData[i].RequiredIntel)
			{
				return i;
			}
		}
		return -1;
	}


	/// <summary>
	/// Builds the unlock steps crossed between two intel totals: previousTimeIntel becomes the
	/// highest requirement at or below startValue, each requirement in (startValue, endValue]
	/// becomes a completed step, and the lowest requirement above endValue becomes a partial final
	/// step.
	/// </summary>
	public static List<PowerUpUnlockData> GetPowerupsBetween(int startValue, int endValue)
	{
		bool allUnlocked = false;
		List<PowerUpUnlockData> data = new List<PowerUpUnlockData>();
		PowerUpData currentPowerup = null;
		PowerUpData lastPowerup = null;
		int currentLevel = 0;
		int lastLever = 0;
		int previousTimeIntel = 0;
		int maxIntelValue = int.MaxValue;

		foreach (PowerUpData p in PlayerData.powerUpsData.Values)
		{
			for (int j = 0; j < p.levelData.Count; j++)
			{
				int unlockValue = p.levelData[j].RequiredIntel;
				if (startValue >= unlockValue && previousTimeIntel < unlockValue)
				{
					previousTimeIntel = unlockValue;
					currentPowerup = p;
					currentLevel = j;
				}
				// With no requirement above endValue there is no final step, and the result is
				// flagged as fully unlocked.
				if (endValue < unlockValue && maxIntelValue > unlockValue)
				{
					maxIntelValue = unlockValue;
					lastPowerup = p;
					lastLever = j;
				}
				if (startValue < unlockValue && unlockValue <= endValue)
				{
					PowerUpUnlockData u = new PowerUpUnlockData
					{
						unlockValue = unlockValue,
						endValue = unlockValue,
						startProgress = 0,
						currentProgress = 1,
						powerup = p,
						powerupLevel = j,
						previousValue = 0
					};
					data.Add(u);
				}
			}
		}
		if (lastPowerup != null)
		{
			data.Add(new PowerUpUnlockData
			{
				unlockValue = maxIntelValue,
				powerup = lastPowerup,
				powerupLevel = lastLever,
				previousValue = 0,
				endValue = maxIntelValue,
				startProgress = 0,
				currentProgress = 1
			});
		}
		else
		{
			allUnlocked = true;
		}
		if (data.Count == 0)
			return data;
		// Example: requirements 10, 20 and 30 with start 12 and end 25 give steps 20 and 30; the
		// first spans 10 to 20 with startProgress 0.2, the second spans 20 to 30 with endValue 25
		// and currentProgress 0.5.
		data = data.OrderBy(s => s.unlockValue).ToList();
		data.First().previousValue = previousTimeIntel;
		data.First().startValue = startValue;
		for (int i = 1; i < data.Count; i++)
		{
			data[i].previousValue = data[i - 1].endValue;
			data[i].startValue = data[i].previousValue;
		}
		data.Last().endValue = Mathf.Clamp(endValue, 0, data.Last().unlockValue);
		// Guards the division when startValue's previous requirement equals the first step's
		// requirement.
		if (data[0].unlockValue - previousTimeIntel == 0f)
		{
			data.First().startProgress = 0;
		}
		else
		{
			data.First().startProgress = ((float)(startValue - previousTimeIntel) / (data[0].unlockValue - previousTimeIntel));
		}
		data.Last().currentProgress = ((float)(data.Last().endValue - data.Last().previousValue)) / ((float)(data.Last().unlockValue - data.Last().previousValue));
		// Only the last step of a fully unlocked range gets isLast.
		if (allUnlocked)
		{
			data.Last().isLast = true;
		}
		return data;
	}
#endregion
}
