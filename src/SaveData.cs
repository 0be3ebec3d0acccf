/*
 * Holds all saved progress and converts it to and from a Base64 string using BinaryFormatter. The
 * constructor gives every dictionary an entry for each key, so callers can index without checking.
 * DeserializeData falls back to that default object when the string is empty, its version differs,
 * or reading fails. While reading, a nested binder limits which types may appear in the data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using static CommonTypes;
using UnityEngine;

/// <summary>
/// Class containing all the data that will be saved by binary serialization.
/// System.Serializable attribute is necessary for serialization
/// </summary>
[Serializable]
public class SaveData
{
    /// <summary>
    /// Compared with the version stored beside the save. Any change to this number makes existing
    /// saves load as fresh defaults.
    /// </summary>
    private const int VERSION = 27;

    #region Public Variables

    /// <summary>
    /// Number of Ads that were played during the game.
    /// Used for fine-tuning time between Ads.
    /// </summary>
    public int AdsPlayed = -1;

    public FlagMask<Achievements.AchievementType> CompletedAchievements;

    public DateTime LastAdTime;
    public DateTime LastRewardedAdTime;
    public DateTime LastRateReminderTime;
    public float LastRateReminderGameTime;

    public Dictionary<EnemyManager.EnemyType, int> SeenEnemyTypes;
    public Dictionary<Level, int> CheckpointIndex;
    public Dictionary<Level, int> TopDistance;
    public Dictionary<Level, UnlockState> LevelUnlockStates;
    public Dictionary<PowerUpData.PowerUpType, int> PowerUpTutorial;
    public Dictionary<TankRider.Type, int> UnlockedRiders;

    public bool AppRated;
    public bool IntelTutorialShown;
    public bool PermanentBoostMode;

    public int Coins;

    public Level LastPlayedLevel;

    public SocialStatus SocialStatus;

    public string DateSaved;

    public TankRider.Type TankRiderType;
    public TotalStatisticsData TotalStatistics;

    private int todaysBest;
        
    #endregion

    /// <summary>
    /// Seeds every key: counters start at 0, only the DEFAULT rider is unlocked, and every level is
    /// locked except Industrial.
    /// </summary>
    public SaveData()
    {
        CompletedAchievements = new FlagMask<Achievements.AchievementType>();
        SeenEnemyTypes = new Dictionary<EnemyManager.EnemyType, int>();
        // Keys run from 0 up to but not including COUNT, so COUNT itself has no entry.
        for (int i = 0; i < (int)EnemyManager.EnemyType.COUNT; ++i)
        {
            SeenEnemyTypes.Add((EnemyManager.EnemyType)i, 0);
        }
        CheckpointIndex = new Dictionary<Level,int>();
        TopDistance = new Dictionary<Level, int>();
        for (int i = 0; i < (int)Level.COUNT; ++i)
        {
            CheckpointIndex.Add((Level) i, 0);
            TopDistance.Add((Level) i, 0);
        }
        Coins = 0;
        TotalStatistics = new TotalStatisticsData();
        PowerUpTutorial = new Dictionary<PowerUpData.PowerUpType, int>();
        // Only the first 13 power-up type values get tutorial entries.
        for (int i = 0; i < 13; ++i)
        {
            PowerUpTutorial.Add((PowerUpData.PowerUpType)i, 0);
        }
        TankRiderType = TankRider.Type.DEFAULT;
        UnlockedRiders = new Dictionary<TankRider.Type, int>();
        foreach (TankRider.Type type in Enum.GetValues(typeof(TankRider.Type)))
        {
            UnlockedRiders.Add(type, type == TankRiderType ? 1 : 0);
        }
        LevelUnlockStates = new Dictionary<Level, UnlockState>();
        foreach (Level level in Enum.GetValues(typeof (Level)))
        {
            LevelUnlockStates.Add(level, UnlockState.Locked);
        }
        LevelUnlockStates[Level.Industrial] = UnlockState.Unlocked;
        SocialStatus = SocialStatus.FirstTime;
    }

    #region Public Variables

    /// <summary>
    /// The getter returns 0 when the stored date differs from GameManager.CurrentDate, and in that
    /// case it also stamps today's date. The setter always stamps today's date with the value.
    /// </summary>
    public int TodaysBest
    {
        get
        {
            if (DateSaved == GameManager.CurrentDate)
            {
                return todaysBest;
            }
            else
            {
                DateSaved = MyUtils.DateToString(DateTime.Now);
                return 0;
            }
        }
        set
        {
            DateSaved = MyUtils.DateToString(DateTime.Now);
            todaysBest = value;
        }
    }

    #endregion

    /// <summary>
    /// When the game starts, PlayerData class is calling this function and saves all the data in this class
    /// </summary>
    public static SaveData DeserializeData(String serializedData, int version)
    {
        // Empty text or a version mismatch returns fresh defaults without trying to parse.
        if (string.IsNullOrEmpty(serializedData) || version != VERSION)
        {
            return new SaveData();
        }

        try
        {
            // Every type named in the stream passes through SaveDataBinder. A rejected type, bad
            // Base64 or an unloadable assembly throws, and the catch below turns that into fresh
            // defaults.
            var bf = new BinaryFormatter { Binder = new SaveDataBinder() };
            var ms = new MemoryStream(Convert.FromBase64String(serializedData));
            var result = (SaveData)bf.Deserialize(ms);
            ms.Close();

            return result;
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
            return new SaveData();
        }
    }

    /// <summary>
    /// Called from PlayerData SaveAllData
    /// </summary>
    public string SerializeData()
    {
        MemoryStream memStream = null;
        IFormatter formatter;

        formatter = new BinaryFormatter();
        memStream = new MemoryStream();
        formatter.Serialize(memStream, this);
        string bytes = Convert.ToBase64String(memStream.GetBuffer());
        memStream.Close();
        // Writing the version here keeps it paired with this string. The caller still has to call
        // PlayerPrefs.Save.
        PlayerPrefs.SetInt("SaveDataVersion", VERSION);
        return bytes;
    }

    /// <summary>
    /// Restricts the types read from saved data to the game's own data types,
    /// primitives and generic collections built from them.
    /// </summary>
    private sealed class SaveDataBinder : SerializationBinder
    {
        /// <summary>
        /// Assemblies whose types are all accepted, apart from delegates.
        /// </summary>
        private static readonly HashSet<Assembly> GameAssemblies = new HashSet<Assembly>
        {
            typeof(SaveData).Assembly,
            typeof(FlagMask<Achievements.AchievementType>).Assembly,
            typeof(Level).Assembly,
            typeof(TankRider.Type).Assembly,
            typeof(EnemyManager.EnemyType).Assembly,
            typeof(PowerUpData.PowerUpType).Assembly,
            typeof(StreakManager.StreakType).Assembly,
            typeof(TotalStatisticsData).Assembly,
            typeof(SocialStatus).Assembly,
            typeof(UnlockState).Assembly
        };

        public override Type BindToType(string assemblyName, string typeName)
        {
            // The false argument makes an unknown type name come back as null rather than
            // throwing. Null is then rejected by the check that follows.
            Type type = Assembly.Load(assemblyName).GetType(typeName, false);
            if (type == null || !IsAllowed(type))
            {
                throw new SerializationException("Unexpected type in save data: " + typeName);
            }
            return type;
        }

        private static bool IsAllowed(Type type)
        {
            // Arrays are judged by their element type. For example, Level[] passes because Level
            // does.
            if (type.IsArray)
            {
                return IsAllowed(type.GetElementType());
            }
            // Delegates are refused before the assembly check, so even a delegate declared in a
            // game assembly is refused.
            if (typeof(Delegate).IsAssignableFrom(type))
            {
                return false;
            }
            // A closed generic type passes only if its definition and every type argument pass.
            // For example, Dictionary<Level, int> passes: its definition is in the core library
            // under System.Collections.Generic, Level is a game type, and int is a primitive.
            if (type.IsGenericType && !type.IsGenericTypeDefinition)
            {
                if (!IsAllowed(type.GetGenericTypeDefinition()))
                {
                    return false;
                }
                foreach (Type argument in type.GetGenericArguments())
                {
                    if (!IsAllowed(argument))
                    {
                        return false;
                    }
                }
                return true;
            }
            if (GameAssemblies.Contains(type.Assembly))
            {
                return true;
            }
            // Core-library types are limited to primitives, enums, string, DateTime, TimeSpan,
            // decimal and the System.Collections.Generic namespace. That namespace also covers
            // helpers such as KeyValuePair that a serialized Dictionary carries.
            if (type.Assembly == typeof(object).Assembly)
            {
                return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(DateTime) ||
                       type == typeof(TimeSpan) || type == typeof(decimal) ||
                       type.Namespace == "System.Collections.Generic";
            }
            return false;
        }
    }
}
