/*
 * Loads, holds and saves the player's progress. PlayerData is a persistent singleton whose
 * properties read and write a single static SaveData, stored as text in PlayerPrefs. Awake loads
 * the saved data, then builds the tank tiers from the TankTierData sheet, then reads the
 * PowerUpsList sheet and files each power-up's two levels under the tiers they name. That order
 * matters, because power-ups are added into the tier lists. Static fields hold the current
 * session's counters, which are not written to the save.
 */
using System;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using static CommonTypes;
using UnityEngine;


/// <summary>
/// Describes one tank tier and the power-up levels it unlocks. Its status is computed on each read
/// from total intel, never stored.
/// </summary>
public struct TankTierData
{
    public int Index;
    public string Name;
    public int PowerupCount;
    public List<PowerUpLevelData> Unlockables;

    public TankTierStatus Status
    {
        get
        {
            TankTierStatus status = TankTierStatus.Locked;
            // A level counts as reached once its RequiredIntel is at or below the intel collected
            // across all games.
            int upgraded = Unlockables.Count(s => s.RequiredIntel <= PlayerData.TotalStatistics.intelCollected);
            // Completed when every level is reached, which includes a tier with no unlockables (0
            // of 0). Otherwise the tier is InProgress if it is the first tier, if any of its
            // levels is reached, or if the previous tier is Completed. That last check recurses
            // down toward tier 0. For example, tier 2 with nothing reached is InProgress only
            // while tier 1 is Completed.
            if (upgraded == Unlockables.Count)
            {
                status = TankTierStatus.Completed;
            }
            else if (Index == 0 || upgraded > 0 || PersistentSingleton<PlayerData>.Instance.TankTierList[Index - 1].Status == TankTierStatus.Completed)
            {
                status = TankTierStatus.InProgress;
            }

            return status;
        }
    }
}

public class PlayerData : PersistentSingleton<PlayerData>
{
    /// <summary>
    /// Per-session values shared as statics. Awake zeroes currentDistance and intelCollected only.
    /// </summary>
    public static int currentDistance = 0;
    public static float currentFloatDistance;
    public static int currentTraveledDistance = 0;
    public static int intelCollected = 0;
    public static int maxPowerUpsCount = 3;
    public static Dictionary<PowerUpData.PowerUpType, PowerUpData> powerUpsData;

    public static int previousBestDistance;
    public static int startCheckpointIndex;

    public static float startCheckpointPosition;
    public static float startDistance;

    public static int timeInAir = 0;
    public static int currentCheckpointsInaRow;

    public List<TankTierData> TankTierList;

    /// <summary>
    /// Assigned only in LoadData. Every save-backed property dereferences it, so none of them work
    /// before Awake has run.
    /// </summary>
    private static SaveData saveData;
    public static FlagMask<Achievements.AchievementType> CompletedAchievements
    {
        get { return saveData.CompletedAchievements; }
        set { saveData.CompletedAchievements = value; }
    }

    public int AdsPlayed
    {
        get { return saveData.AdsPlayed; }
        set { saveData.AdsPlayed = value; }
    }

    public static Dictionary<PowerUpData.PowerUpType, int> PowerUpTutorial
    {
        get { return saveData.PowerUpTutorial; }
        set { saveData.PowerUpTutorial = value; }
    }
    public bool IntelTutorialShown
    {
        get { return saveData.IntelTutorialShown; }
        set { saveData.IntelTutorialShown = value; }
    }


    public static Dictionary<EnemyManager.EnemyType, int> SeenEnemyTypes
    {
        get { return saveData.SeenEnemyTypes; }
        set { saveData.SeenEnemyTypes = value; }
    }

    public static TankRider.Type TankRiderType
    {
        get { return saveData.TankRiderType; }
        set { saveData.TankRiderType = value; }
    }

    public static TotalStatisticsData TotalStatistics
    {
        get { return saveData.TotalStatistics; }
        set { saveData.TotalStatistics = value; }
    }

    public bool AppRated
    {
        get { return saveData.AppRated; }
        set { saveData.AppRated = value; }
    }

    public Dictionary<Level, int> CheckpointIndex
    {
        get { return saveData.CheckpointIndex; }
        set { saveData.CheckpointIndex = value; }
    }

    public int Coins
    {
        get { return saveData.Coins; }
        set { saveData.Coins = value; }
    }

    /// <summary>
    /// Looks up the checkpoint for the current level by the index saved for that level. The index
    /// must be inside LevelManager.Checkpoints.
    /// </summary>
    public CheckpointData CurrentLevelCheckpoint
    {
        get { return LevelManager.Checkpoints[CurrentLevelCheckpointIndex]; }
    }

    public int CurrentLevelCheckpointIndex
    {
        get { return CheckpointIndex[LevelManager.CurrentLevel]; }
        set { CheckpointIndex[LevelManager.CurrentLevel] = value; }
    }

    public DateTime LastAdTime
    {
        get { return saveData.LastAdTime; }
        set { saveData.LastAdTime = value; }
    }

    public Level LastPlayedLevel
    {
        get { return saveData.LastPlayedLevel; }
        set { saveData.LastPlayedLevel = value; }
    }

    public DateTime LastRewardedAdTime
    {
        get { return saveData.LastRewardedAdTime; }
        set { saveData.LastRewardedAdTime = value; }
    }

    public DateTime LastRateReminderTime
    {
        get { return saveData.LastRateReminderTime; }
        set { saveData.LastRateReminderTime = value; }
    }

    public float LastRateReminderGameTime
    {
        get { return saveData.LastRateReminderGameTime; }
        set { saveData.LastRateReminderGameTime = value; }
    }

    public Dictionary<Level, UnlockState> LevelUnlockStates
    {
        get { return saveData.LevelUnlockStates; }
    }

    public SocialStatus SocialStatus
    {
        get { return saveData.SocialStatus; }
        set { saveData.SocialStatus = value; }
    }

    public int TodaysBest
    {
        get { return saveData.TodaysBest; }
        set { saveData.TodaysBest = value; }
    }

    public Dictionary<Level, int> TopDistance
    {
        get { return saveData.TopDistance; }
        set { saveData.TopDistance = value; }
    }

    public Dictionary<TankRider.Type, int> UnlockedRiders
    {
        get { return saveData.UnlockedRiders; }
    }

    /// <summary>
    /// Current permanent Boost state.
    /// </summary>
    public bool PermanentBoostMode
    {
        get { return saveData.PermanentBoostMode; }
    }

    #region Private Methods

    #region Overrides of PersistentSingleton<PlayerData>

    /// <summary>
    /// LoadData runs first so that save-backed values exist. LoadTankProgressData must come before
    /// LoadPowerUpsData, which adds to TankTierList.
    /// </summary>
    public override void Awake()
    {
        LoadData();
        LoadTankProgressData();
        LoadPowerUpsData();
        currentDistance = 0;
        intelCollected = 0;
        base.Awake();
    }

    #endregion

    #endregion


    #region Public Methods

    /// <summary>
    /// Loads all saved data
    /// </summary>
    public virtual void LoadData()
    {
        bool boosterActive = false;

        // On a reload, an active permanent boost carries over. ResetAllData therefore keeps the
        // boost even though it wipes every other saved value.
        if (saveData != null)
        {
            boosterActive = saveData.PermanentBoostMode;
        }

        // A missing key reads as an empty string and a missing version reads as -1. Either one
        // makes DeserializeData return fresh defaults.
        saveData = SaveData.DeserializeData(PlayerPrefs.GetString("SaveData"),
                                            PlayerPrefs.GetInt("SaveDataVersion", -1));

        if (boosterActive)
        {
            saveData.PermanentBoostMode = boosterActive;
        }
        // Captures the current level's best distance and saved checkpoint as they stand at load
        // time, before the run changes them.
        previousBestDistance = TopDistance[LevelManager.CurrentLevel];
        startCheckpointIndex = CurrentLevelCheckpointIndex;
    }

    /// <summary>
    /// Saves all the data to playerprefs
    /// </summary>
    public virtual void SaveAllData()
    {
        // SerializeData also writes the version key, so the single PlayerPrefs.Save call stores
        // the text and its version together.
        PlayerPrefs.SetString("SaveData", saveData.SerializeData());
        PlayerPrefs.Save();
    }


    /// <summary>
    /// Is called when the player chooses to reset his progress
    /// </summary>
    public void ResetAllData()
    {
        // Removes every PlayerPrefs key, not only the save data. LoadData then builds defaults,
        // which are written straight back.
        PlayerPrefs.DeleteAll();
        LoadData();
        SaveAllData();
        Singleton<Statistics>.Instance.Initialize();
    }

    /// <summary>
    /// For each sheet row, column 0 names the power-up type. Rows whose type fails to parse are
    /// logged and skipped.
    /// </summary>
    private void LoadPowerUpsData()
    {
        powerUpsData = new Dictionary<PowerUpData.PowerUpType, PowerUpData>();
        PowerUpData data;
        var rows = SheetManager.Dictionaries["PowerUpsList"];

        foreach (KeyValuePair<string, string[]> row in rows)
        {
            PowerUpData.PowerUpType type;
            try
            {
                type = (PowerUpData.PowerUpType)Enum.Parse(typeof(PowerUpData.PowerUpType), row.Value[0]);
            }
            catch (ArgumentException e)
            {
                Debug.LogError(e.Message);
                continue;
            }

            // Enum.Parse also accepts numeric text such as 99 that names no member. This check
            // catches that case.
            if (Enum.IsDefined(typeof(PowerUpData.PowerUpType), type))
            {
                data = new PowerUpData(type, row.Value);
                //Get tank tier for this powerup and assigning it to the tanktierdata
                var tankTier = TankTierList[data.levelData[0].TankTier];
                // TankTierData is a struct, so tankTier is a copy. However, its Unlockables list
                // is shared by reference, so the Add still reaches the stored tier. Level 0 and
                // level 1 may belong to different tiers.
                tankTier.Unlockables.Add(data.levelData[0]);
                TankTierList[data.levelData[1].TankTier].Unlockables.Add(data.levelData[1]);
                // A second row with the same type throws here. The ArgumentException catch above
                // covers only parsing.
                powerUpsData.Add(type, data);
            }
            else
            {
                Debug.LogError("Powerup CSV file contains unknown or empty type of powerup");
            }
        }
    }

    /// <summary>
    /// Builds one tier per sheet row. The index is the row's position in enumeration order, and
    /// that index is what power-ups and Status use.
    /// </summary>
    private void LoadTankProgressData()
    {
        Dictionary<string, string[]> rows = SheetManager.Dictionaries["TankTierData"];


        TankTierList = new List<TankTierData>();
        TankTierData data;
        int i = 0;
        foreach (KeyValuePair<string, string[]> row in rows)
        {
            // Column 0 is the name and column 1 is the power-up count. int.Parse throws on text
            // that is not a number.
            data = new TankTierData
            {
                Name = row.Value[0],
                PowerupCount = int.Parse(row.Value[1]),
                Index = i
            };
            // Starts empty. LoadPowerUpsData fills it afterwards.
            data.Unlockables = new List<PowerUpLevelData>();
            TankTierList.Add(data);
            i++;
        }
    }

    #endregion


    #region Special Unlocks

    public bool ProcessTankRiderUnlock(string productId)
    {
        TankRiderData data = PersistentSingleton<ResourcesManager>.Instance.tankRiderDataList.Values.FirstOrDefault(s => s.ID == productId);
        return UnlockRider(data.RiderType);
    }

    /// <summary>
    /// Activates the permanent Boost.
    /// </summary>
    public bool ProcessPermanentBoostUnlock()
    {
        // Returns true only when the boost goes from off to on. The change is not saved here.
        if (!saveData.PermanentBoostMode)
        {
            return saveData.PermanentBoostMode = true;
        }
        return false;
    }

    
    public void DisablePermaBoost()
    {
        saveData.PermanentBoostMode = false;
    }

    #endregion
    
    #region Rider Methods

    /// <summary>
    /// Unlocks tank rider and returns unlock status
    /// </summary>
    public bool UnlockRider(TankRider.Type riderType)
    {
        // Returns true only on the first unlock, which is also saved at once. An already unlocked
        // rider leaves the data unchanged.
        bool status = false;
        if (UnlockedRiders[riderType] == 0)
        {
            UnlockedRiders[riderType] = 1;
            SaveAllData();
            status = true;
        }
        return status;
    }

    #endregion

    #region Public Methods

    public void AddIntel(int amount, Vector3? position = null)
    {
        // Intel is doubled while the booster is active. For example, 1 becomes 2.
        if (GameManager.Instance.IsBoosterActive)
        {
            amount *= 2;
        }

        // TotalStatisticsData is a class, so the getter returns the stored object and the addition
        // lands in the save data. It is persisted on the next SaveAllData.
        TotalStatistics.intelCollected += amount;
        intelCollected += amount;
        // The world-space counter popup is shown only when a position is passed.
        if (position != null)
        {
            WorldSpacePopupManager.ShowIntelCounter(amount, position.Value);
        }
    }

    #endregion
}
