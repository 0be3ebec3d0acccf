/*
 * Holds the running totals across all games, including per-enemy-type and per-streak counts kept
 * in dictionaries. Both constructors end by calling Initialize, which replaces the dictionaries
 * with fresh ones holding a zero for each key. The class is marked Serializable so that SaveData
 * can store it inside the binary save.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Data container class to contain all statistics related data and contain the default values as well
/// </summary>
[Serializable]
public class TotalStatisticsData
{
    public int intelCollected;
    public int bulletsFired;
    public int killedEnemies;
    public int distanceTraveled;
    public int gamesPlayed;
    public float timePlayed;
    public int jumpsOnEnemies;
    public int gunbladeKills;

    public Dictionary<EnemyManager.EnemyType, int> nemesis;

    public Dictionary<EnemyManager.EnemyType, int> killedEnemiesTypes;
    public Dictionary<StreakManager.StreakType, int> streaks;

    /// <summary>
    /// BinaryFormatter does not run constructors, so a loaded object keeps its saved dictionaries
    /// instead of getting fresh ones.
    /// </summary>
    public TotalStatisticsData()
    {
        Initialize();
    }

    /// <summary>
    /// intelCollected is not among the parameters and starts at 0.
    /// </summary>
    public TotalStatisticsData(int bulletsFired, int killedEnemies, int distanceTraveled, int gamesPlayed,
                               float timePlayed, int jumpsOnEnemies, int gunbladeKills)
    {
        this.killedEnemies = killedEnemies;
        this.bulletsFired = bulletsFired;
        this.distanceTraveled = distanceTraveled;
        this.gamesPlayed = gamesPlayed;
        this.timePlayed = timePlayed;
        this.jumpsOnEnemies = jumpsOnEnemies;
        this.gunbladeKills = gunbladeKills;

        Initialize();
    }
    
    /// <summary>
    /// Helper function to Initialize all the data that requires Initialization besides the basic variables
    /// </summary>
    private void Initialize()
    {
        // Replaces any existing dictionary, so calling this discards the counts gathered so far.
        nemesis = new Dictionary<EnemyManager.EnemyType, int>();
        // This loop uses <= COUNT, so nemesis gets one more key than killedEnemiesTypes: COUNT
        // itself.
        for (int i = 0; i <= (int)EnemyManager.EnemyType.COUNT; ++i)
        {
            nemesis.Add((EnemyManager.EnemyType)i, 0);
        }

        killedEnemiesTypes = new Dictionary<EnemyManager.EnemyType, int>();
        for (int i = 0; i < (int)EnemyManager.EnemyType.COUNT; ++i)
        {
            killedEnemiesTypes.Add((EnemyManager.EnemyType)i, 0);
        }

        streaks = new Dictionary<StreakManager.StreakType, int>();
        for (int i = 0; i < (int)StreakManager.StreakType.COUNT; ++i)
        {
            streaks.Add((StreakManager.StreakType)i, 0);
        }
    }
}
