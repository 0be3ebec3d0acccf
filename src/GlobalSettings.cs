/*
 * Holds tuning values for ads, booster, app rater and revive as serialized fields, exposed through
 * static properties that read the singleton instance. On Awake, LoadData replaces most inspector
 * defaults with values from the "GeneralSettings" sheet dictionary, so the getters return sheet
 * data after that Awake has run. The debug properties always return false, whatever their
 * serialized fields hold.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class GlobalSettings : PersistentSingleton<GlobalSettings>
{
	#region Debug
	
	[Header("Debug")]
	[SerializeField]
	private bool simulateNoConnection;
	public static bool SimulateNoConnection { get { return false; } }
	
	[SerializeField]
	private bool overrideGeneralSettings = false;
	
	#endregion
	
	#region Player ------------------------------------------------------------
	[Header("Player")]
	[Tooltip("Applied in next game")]
	[SerializeField]
	private bool debugImmortal;
	
	public static bool DebugImmortal
	{
		get { return false; }
	}
	
	[SerializeField]
	private int powerupOnStartLevel;
	
	[SerializeField]
	private List<PowerUpData.PowerUpType> powerupsOnStart;
	
	public static int PowerupOnStartLevel
	{
		// Every static getter reads from the singleton instance, so it only works while that
		// instance exists.
		get { return PersistentSingleton<GlobalSettings>.Instance.powerupOnStartLevel; }
	}
	
	public static List<PowerUpData.PowerUpType> PowerupsOnStart
	{
		get { return PersistentSingleton<GlobalSettings>.Instance.powerupsOnStart; }
	}
	#endregion
	
	#region Spawnable powerups
	[SerializeField]
	private List<PowerUpData.PowerUpType> debugSpawnList;
	
	public static List<PowerUpData.PowerUpType> DebugSpawnList
	{
		get { return PersistentSingleton<GlobalSettings>.Instance.debugSpawnList; }
	}
	#endregion
	

	#region Ads
	[Header("Ads")]
    [SerializeField]
    private int gamesBetweenAds = 5;

	public static int GamesBetweenAds
	{
		get { return PersistentSingleton<GlobalSettings>.Instance.gamesBetweenAds; }
	}

    [SerializeField]
    private float minutesBetweenAds = 5;

    public static float MinutesBetweenAds
    {
        get { return PersistentSingleton<GlobalSettings>.Instance.minutesBetweenAds; }
    }

    [SerializeField]
    private float minutesBeforeFirstAd = 2;

    public static float MinutesBeforeFirstAd
    {
        get { return PersistentSingleton<GlobalSettings>.Instance.minutesBeforeFirstAd; }
    }

    [SerializeField]
    private int promoScreenInterval = 5;

	public static int PromoScreenInterval
	{
		get { return PersistentSingleton<GlobalSettings>.Instance.promoScreenInterval; }
	}

	[SerializeField]
	private int intelReward = 10;

	public static int IntelReward
	{
		get { return PersistentSingleton<GlobalSettings>.Instance.intelReward; }
	}

	[SerializeField]
	private double rewardTimer = 5;

	public static double RewardTimer
	{
		get { return PersistentSingleton<GlobalSettings>.Instance.rewardTimer; }
	}
	#endregion

	#region Booster
	[Header("Booster")]
	[SerializeField]
	private int boosterUnlockIntel = 500;

	/// <summary>
	/// Stored as an int but exposed as a float, the type GameManager compares lifetime intel
	/// against.
	/// </summary>
	public static float BoosterUnlockIntel
	{
		get { return PersistentSingleton<GlobalSettings>.Instance.boosterUnlockIntel; }
	}
	
	[SerializeField]
	private float boosterDurationMinutes = 5;

	/// <summary>
	/// GameManager uses this both for how long the booster stays active and for its countdown text.
	/// </summary>
	public static float BoosterDurationMinutes
	{
		get { return PersistentSingleton<GlobalSettings>.Instance.boosterDurationMinutes; }
	}

	[SerializeField]
	private bool boosterBonusHP;

	public static bool BoosterBonusHP
	{
		get { return PersistentSingleton<GlobalSettings>.Instance.boosterBonusHP; }
	}

	[SerializeField]
	List<PowerUpData.PowerUpType> boosterPowerupsOnStart;

	public static List<PowerUpData.PowerUpType> BoosterPowerupsOnStart
	{
		get { return PersistentSingleton<GlobalSettings>.Instance.boosterPowerupsOnStart; }
	}

	[SerializeField]
	private float boosterSpawnInterval = 0.5f;

	public static float BoosterSpawnInterval
	{
		get { return PersistentSingleton<GlobalSettings>.Instance.boosterSpawnInterval; }
	}

	#endregion

	#region App rater
	[Header("App rater")]
	[SerializeField]
	private int appRaterInterval = 20;

	public static int AppRaterInterval
	{
		get { return PersistentSingleton<GlobalSettings>.Instance.appRaterInterval; }
	}
	
	[SerializeField]
	private int gamesBeforeFirstRater = 3;

	public static int GamesBeforeFirstRater
	{
		get { return PersistentSingleton<GlobalSettings>.Instance.gamesBeforeFirstRater; }
	}
	#endregion
	#region Revive

	[Header("Revive")]
	[SerializeField]
	private int reviveUnlockIntel = 3;

	public static int ReviveUnlockIntel
	{
		get { return PersistentSingleton<GlobalSettings>.Instance.reviveUnlockIntel; }
	}
	#endregion




	#region Monobehaviour
	public override void Awake()
	{
		// The base singleton Awake runs before the sheet values are loaded.
		base.Awake();
		LoadData();
	}
	#endregion
	
	#region Public functions
	/// <summary>
	/// Each value is the first entry of its key's string array. A missing key throws
	/// KeyNotFoundException, and text that is not a number throws FormatException. Floats are
	/// parsed with the invariant culture, so "2.5" reads the same in any device locale, while ints
	/// use the current culture. intelReward, the power-up lists and boosterBonusHP are not read
	/// here and keep their inspector values.
	/// </summary>
	private void LoadData()
	{
		Dictionary<string, string[]> generalSettingsValues = SheetManager.Dictionaries["GeneralSettings"];
		
		gamesBetweenAds = int.Parse(generalSettingsValues["gs_ads_games_interval"][0]);
		minutesBetweenAds = float.Parse(generalSettingsValues["gs_ads_minutes_interval"][0], CultureInfo.InvariantCulture);
		minutesBeforeFirstAd = float.Parse(generalSettingsValues["gs_ads_first_after_minutes"][0], CultureInfo.InvariantCulture); 
		promoScreenInterval = int.Parse(generalSettingsValues["gs_ads_promo_interval"][0]);

		boosterDurationMinutes = float.Parse(generalSettingsValues["gs_booster_duration"][0], CultureInfo.InvariantCulture);
		// The reward timer is set to the booster duration, so the sheet value replaces any
		// rewardTimer set in the inspector.
		rewardTimer = boosterDurationMinutes;
		boosterUnlockIntel = int.Parse(generalSettingsValues["gs_booster_intel_requirement"][0]);
		
		boosterSpawnInterval = float.Parse(generalSettingsValues["gs_booster_spawn_rate"][0], CultureInfo.InvariantCulture);

		appRaterInterval = int.Parse(generalSettingsValues["gs_apprater_minutes_interval"][0]);
		gamesBeforeFirstRater = int.Parse(generalSettingsValues["gs_apprater_games_first_time"][0]);

		reviveUnlockIntel = int.Parse(generalSettingsValues["gs_revive_intel_requirement"][0]);
	}



	#endregion
	
}
