/*
 * Tracks achievement progress and unlocking. Start caches the popup screen, resets the session's
 * new-unlock flags and builds achievementData from the AchievementsData sheet. Callers then use
 * Checkachievement, which reads progress through GetAchievementCurrentValue from PlayerData's
 * lifetime statistics and compares it with the sheet's target count. On the first success it sets
 * the completed flag in PlayerData, shows an unlock popup and marks the type in newAchievements.
 * achievementData stays null until Start runs, so checks must come after it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Achievements class, which deals with the logic for triggering achievements, meets requirements, triggers UI elements and etc.
/// </summary>
public class Achievements : PersistentSingleton<Achievements>
{
    /// <summary>
    /// Sheet rows name their type with these member names (column 8), so renaming a member breaks
    /// loading of that row.
    /// </summary>
    public enum AchievementType
    {
        None,
        Gunner, //FIRE Y BULLETS
        DestroyTanks, //DESTROY Y TANKS
        DestroyHelis, //DESTROY Y COPTERS
        Distance, //TRAVEL Y METERS
        Gunblade, //DESTROY Y ENEMIES WITH SWORD
        Jump, //JUMP ON Y ENEMIES
        Fly, // STAY AIR FOR AT MOST Y SECONDS
        Sonic, // REACH A MAXIMUM SPEED OF Y

        /// <summary>
        /// From here on, progress comes from the default branch of GetAchievementCurrentValue. That
        /// branch needs a StreakManager.StreakType member with exactly the same name; without one
        /// the value stays 0.
        /// </summary>
        Double,
        Triple,
        Multi,
        Ultra,
        Monster,
        MrTruck,
        Hoop,
        Dunk,
        ItalianPlumber,
        Slasher,
        AngryBird,
        Rampage,
        Synchro,
        HatTrick,
        ClintEastwood,
        Hadouken,
        Spotlight,
        Strike,
        Farmed,
        Mirror,
        Smash,
        OneJump,
        COUNT
    }

    private BackgroundPopupScreen achievementPopupScreen;

    /// <summary>
    /// Keyed by type and filled only from the sheet. Types with no row are treated as not
    /// achievable and report 0 progress.
    /// </summary>
    public Dictionary<AchievementType, AchievementData> achievementData;

    /// <summary>
    /// Created empty in Start, so it records only unlocks made since then.
    /// </summary>
    public CommonTypes.FlagMask<AchievementType> newAchievements;

    #region Awake Start

    public override void Awake()
    {
        base.Awake();
    }
    public void Start()
    {
        achievementPopupScreen = ScreenManager.GetScreen<BackgroundPopupScreen>();
        newAchievements = new CommonTypes.FlagMask<AchievementType>();

        LoadAchievementsData();
    }

    /// <summary>
    /// Check if the achievement is completed
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public bool Checkachievement(AchievementType type)
    {
         if (!achievementData.ContainsKey(type))
            return false;


        // Once the completed flag is set, later calls return false, so the popup and the
        // newAchievements flag fire only on the first crossing.
        if (!PlayerData.CompletedAchievements.IsSet(type))
        {
            // Progress is clamped to count, so reaching exactly count is the only way to pass. For
            // example, count 100 with 130 bullets fired clamps to 100 and unlocks.
            if (  GetAchievementCurrentValue( type) >= achievementData[type].count )
            {
                PlayerData.CompletedAchievements.SetFlag(type);

                //Not really necessary because it loads in start, but just to be safe
                if (achievementPopupScreen == null)
                    achievementPopupScreen = ScreenManager.GetScreen<BackgroundPopupScreen>();

                achievementPopupScreen.ShowText("Achievement Unlocked:\n" + achievementData[type].name);

                newAchievements.SetFlag(type);

                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Get the current progress on an achievement
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public int GetAchievementCurrentValue(AchievementType type)
    {
        if (!achievementData.ContainsKey(type))
            return 0;

        int returnValue = 0;

        switch (type)
        {
            case AchievementType.Gunner:
                returnValue = PlayerData.TotalStatistics.bulletsFired;
                break;
            case AchievementType.Distance:
                returnValue = PlayerData.TotalStatistics.distanceTraveled;
                break;
            case AchievementType.DestroyHelis:
                // Heli kills are the sum of these four enemy types.
                returnValue += PlayerData.TotalStatistics.killedEnemiesTypes[EnemyManager.EnemyType.HELI];
                returnValue += PlayerData.TotalStatistics.killedEnemiesTypes[EnemyManager.EnemyType.HELI_BULDOGER];
                returnValue += PlayerData.TotalStatistics.killedEnemiesTypes[EnemyManager.EnemyType.MOVING_HELI];
                returnValue += PlayerData.TotalStatistics.killedEnemiesTypes[EnemyManager.EnemyType.MINER_HELI];
                break;
            case AchievementType.DestroyTanks:
                // Tanks count as every kill that is not one of the four heli types, so adding a
                // heli type means updating both this case and DestroyHelis.
                returnValue = PlayerData.TotalStatistics.killedEnemies
                    - PlayerData.TotalStatistics.killedEnemiesTypes[EnemyManager.EnemyType.HELI]
                    - PlayerData.TotalStatistics.killedEnemiesTypes[EnemyManager.EnemyType.HELI_BULDOGER]
                    - PlayerData.TotalStatistics.killedEnemiesTypes[EnemyManager.EnemyType.MOVING_HELI]
                    - PlayerData.TotalStatistics.killedEnemiesTypes[EnemyManager.EnemyType.MINER_HELI];
                break;
            case AchievementType.Jump:
                returnValue = PlayerData.TotalStatistics.jumpsOnEnemies;
                break;
            case AchievementType.Gunblade:
                returnValue = PlayerData.TotalStatistics.gunbladeKills;
                break;
            case AchievementType.Fly:
                returnValue = PlayerData.timeInAir;
                break;
            case AchievementType.Sonic:
                break;
            default:
                // Streak achievements map by name. For example, Double reads
                // streaks[StreakType.Double] when that member exists.
                if (System.Enum.IsDefined(typeof(StreakManager.StreakType), type.ToString()))
                {
                    returnValue = PlayerData.TotalStatistics.streaks[(StreakManager.StreakType)System.Enum.Parse(typeof(StreakManager.StreakType), type.ToString())];
                }
                break;
        }

        // Clamping to 0..count keeps progress from going negative (the tank subtraction) or past
        // the target. For example, count 50 and 73 kills gives 50.
        return Mathf.Clamp(returnValue, 0, achievementData[type].count);
    }

    /// <summary>
    /// Holds one sheet row. count is the target progress, and description already has its %d
    /// placeholder replaced by count.
    /// </summary>
    public struct AchievementData
    {
        public int count;
        public string name;
        public string description;
        public string id;
        public int reward;
        public int gc_points;
        public string spriteName;

        public AchievementData(int count, string name, string description, string id, int reward, int gc_points, string spriteName)
        {
            this.count = count;
            this.name = name;
            this.description = description;
            this.id = id;
            this.reward = reward;
            this.gc_points = gc_points;
            this.spriteName = spriteName;
        }
    }


    #endregion Awake Start

    /// <summary>
    /// Load achievements data from locsheet
    /// </summary>
    private void LoadAchievementsData()
    {
        achievementData = new Dictionary<AchievementType, AchievementData>();
        Dictionary<string, string[]> achievementsDic = SheetManager.Dictionaries["AchievementsData"];

        // Each row is read by column: 0 name and 1 description (both localisation references), 3
        // count, 4 reward, 5 gc_points, 6 id, 8 type name, 9 sprite name. int.Parse or Enum.Parse
        // throws on a malformed cell, which stops the load.
        foreach (KeyValuePair<string, string[]> entry in achievementsDic)
        {
            var achievement = new AchievementData(
                int.Parse(entry.Value[3]),
                SheetManager.GetTextFromReference(entry.Value[0]),
                SheetManager.GetTextFromReference(entry.Value[1]),
                entry.Value[6],
                int.Parse(entry.Value[4]),
                int.Parse(entry.Value[5]),
                entry.Value[9]
            );

            // For example, "Fire %d bullets" with count 500 becomes "Fire 500 bullets".
            achievement.description = achievement.description.Replace("%d", achievement.count.ToString());
            AchievementType type = (AchievementType)System.Enum.Parse(typeof(AchievementType), entry.Value[8]);

            // Add throws if two rows name the same type.
            achievementData.Add(type, achievement);
        }
    }
}
