/*
 * Holds prefab and sprite references for the rest of the game and loads sheet-driven data at
 * startup. Awake loads the explosion prefab and the power-up sprites keyed by sprite name. Start
 * then fills taunts and tankRiderDataList from SheetManager and loads rider preview sprites, so
 * those collections are null until Start has run. GetPowerupHint maps a power-up type to its hint
 * prefab.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourcesManager : PersistentSingleton<ResourcesManager>
{
    // General
    [Header("General")]
    public LineRenderer TrajectoryLine;
    public WorldSpacePopup WorldSpacePopupPrefab;
    public Sprite DefaultFacebookPicture;

    public List<GameObject> LevelTiles;

    [Header("Tank Riders")]
    public List<TankRider> tankRiders;
    /// <summary>
    /// Filled in LoadTankRiderData, with one entry per rider type parsed from the TankRidersData
    /// sheet.
    /// </summary>
    public Dictionary<TankRider.Type, TankRiderData> tankRiderDataList;
    [HideInInspector]
    public GameObject explosion;
    [HideInInspector]
    public List<string> taunts;

    // Interactables
    [Header("Interactables")]
    public GameObject PowerupPickup;
    public Checkpoint Checkpoint;
    public Checkpoint FinishLine;
    public IntelParticle IntelParticle;

    // PowerUps
    [Header("PowerUps")]
    public AfterShock SmashAfterShock;
    public PowerUpEndAnimation PowerupEndAnimation;

    // PowerupHints
    [Header("PowerupHints")]
    public GameObject balloonsHintPrefab;
    public GameObject bombardHintPrefab;
    public GameObject dashHintPrefab;
    public GameObject doubleJumpHintPrefab;
    public GameObject smashHintPrefab;
    public GameObject massEffectHintPrefab;
    public GameObject gunbladeHintPrefab;
    
    [Header("Projectiles")]
    public GameObject playerBullet;
    public GameObject enemyBullet;
    public GameObject massEffectProjectile;
    public GameObject rapidFireBullet;
    public GameObject bigRapidFireBullet;
    public GameObject bigBullet1;
    public GameObject bigBullet2;
    public GameObject playerBomb;
    public GameObject mine;
    public GameObject enemyMissile;


    public Dictionary<string, Sprite> powerUpsSprites;
    public Dictionary<string, Sprite> tankRiderSprites;
    public override void Awake()
    {
        base.Awake();
        explosion = Resources.Load("Explosion") as GameObject;
        
        powerUpsSprites = new Dictionary<string, Sprite>();
        Sprite[] sprites = Resources.LoadAll<Sprite>("Textures/brivilia_powerups");
        foreach (Sprite sprite in sprites)
        {
            // Dictionary.Add throws on a repeated key, so two sprites with the same name in the
            // folder abort the rest of Awake.
            powerUpsSprites.Add(sprite.name, sprite);
        }
    }

	private void Start()
	{
		LoadTaunts();
		LoadTankRiderData ();
	}
	void LoadTankRiderData()
	{
		tankRiderDataList = new Dictionary<TankRider.Type, TankRiderData>();
		Dictionary<string, string[]> dict = SheetManager.Dictionaries["TankRidersData"];
		// Each row's value is read by column: 0 is the type name, 1 and 2 are text references for
		// name and description, 3 is the price, 4 and 5 are icon names, and 6 and 7 are flags
		// where 1 means true.
		foreach (KeyValuePair<string, string[]> unit in dict)
		{
			TankRider.Type type;
			try
			{
				// An unknown or empty name makes Enum.Parse throw ArgumentException, which is
				// logged and skips the row; a FormatException from the int.Parse calls below is
				// not caught.
				type = (TankRider.Type)System.Enum.Parse(typeof(TankRider.Type), unit.Value[0]);
			}
			catch (System.ArgumentException e)
			{
				Debug.LogError(e.Message);
				continue;
			}
			// Enum.Parse also accepts numeric text, so a number with no matching member parses
			// without error to an undefined value; this check rejects it.
			if (System.Enum.IsDefined(typeof(TankRider.Type), type))
			{
				TankRiderData data = new TankRiderData
				{
					RiderType = type,
					ID = unit.Key,
					Name = SheetManager.GetTextFromReference(unit.Value[1]),
					Description = SheetManager.GetTextFromReference(unit.Value[2]),
					PriceCoins = int.Parse(unit.Value[3]),
					PreviewIconName = unit.Value[4],
					IconName = unit.Value[5],
					Starter = int.Parse(unit.Value[6]) == 1,
					Disabled = int.Parse(unit.Value[7]) == 1,
				};
				// A second row with the same type throws here.
				tankRiderDataList.Add(type, data);

				// Starter riders are unlocked on every load by setting their UnlockedRiders entry
				// to 1.
				if (data.Starter)
					PersistentSingleton<PlayerData>.Instance.UnlockedRiders[type] = 1;
			}
			else
			{
				Debug.LogError("TankRidersData CSV file contains unknown or empty type of tank rider");
			}
		}

		tankRiderSprites = new Dictionary<string, Sprite>();
		Sprite[] sprites = Resources.LoadAll<Sprite>("Textures/TankRiderPreviews");
		foreach (Sprite sprite in sprites)
		{
			tankRiderSprites.Add(sprite.name, sprite);
		}
	}

    void LoadTaunts()
    {
        taunts = new List<string>();
        int i = 0;
        bool success = true;
        while (success)
        {
            // Keys are numbered with two digits, so i = 7 asks for {lbl_enemy_taunt_07} and i = 12
            // for {lbl_enemy_taunt_12}. The first key that fails ends the list, so a gap in the
            // numbering drops every later taunt.
            string text = SheetManager.ReplaceText("{lbl_enemy_taunt_" + i.ToString().PadLeft(2, '0') + "}", "locsheet", out success);
            if (success)
            {
                taunts.Add(text);
                ++i;
            }
            else
            { 
                break;
            }
        }
    }
	public GameObject GetPowerupHint(PowerUpData.PowerUpType powerupType)
	{
		switch (powerupType)
		{
		case PowerUpData.PowerUpType.BALLOONS:
			return balloonsHintPrefab;
		case PowerUpData.PowerUpType.SMASH:
			return smashHintPrefab;
		case PowerUpData.PowerUpType.DASH:
			return dashHintPrefab;
		case PowerUpData.PowerUpType.MASS_EFFECT:
			return massEffectHintPrefab;
		case PowerUpData.PowerUpType.GUNBLADE:
			return gunbladeHintPrefab;
		case PowerUpData.PowerUpType.BOMBARD:
			return bombardHintPrefab;
		case PowerUpData.PowerUpType.DOUBLE_JUMP:
			return doubleJumpHintPrefab;
		default:
			return null;
		}
	}
}
