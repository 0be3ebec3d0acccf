/*
 * In-game heads-up display. FixedUpdate refreshes the distance counter, checkpoint bar and booster
 * timer at most every 0.025 seconds, while Update drives the power-up icons' countdown fills and
 * expiry warnings; both run only while the screen is visible and the game is in the GAME state.
 * UpdatePowerUps creates the icon slots on first use and must run whenever the active power-ups
 * change, or the icons show nothing. It also adds or removes tutorial hints. Start picks between
 * the checkpoint bar and the endless-state marker.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Linq;

public class HUDScreen : UIScreen
{
    // The SerializeField/Header combinations are understood as categories by the Inspector menu.
    [Header("Stats")]

    public Text distanceText;
    public Text coinsText;
    public Text bestText;
    public Text todaysBestText;
    public Text boosterTimerText;
    public GameObject boosterTimerParent;

    [Header("Checkpoint Bar")]
    
    // Initalizations of all relevant elements in the scene for the Checkpoints element.
    public GameObject sliderParent;
    public Slider checkpointSlider;
    
    public Text checkpointText;
    public GameObject endlessStateObject;

    [Header("Powerups")]

    // User Interface display of Powerupds
    public Image PowerUpIconPrefab;
    public Text powerUpNameText;
    public GridLayoutGroup powerUpGrid;

    public OldschoolCounter distanceCounter;
    public Image[] powerupTimers;

    [Header("Hints")]
    public Transform hintParent;

    /// <summary>
    /// One icon per power-up slot, null until the first UpdatePowerUps; UpdateIcons does nothing
    /// until then.
    /// </summary>
    List<Image> powerUpIcons;
    /// <summary>
    /// Tutorial hint instances keyed by power-up type, at most one per type.
    /// </summary>
    Dictionary<PowerUpData.PowerUpType, GameObject> hints;
    float lastBarsUpdateTime;
    float lastDistanceUpdateTime;
    /// <summary>
    /// Set by UpdatePowerUps so the next UpdateIcons pass updates the fills without waiting for the
    /// half-second throttle.
    /// </summary>
    bool forceUpdateBars;
    int currentlyShownCheckpointDistance;
    int prevCheckpointDistance;
    int nextCheckpointDistance;
    /// <summary>
    /// Per-slot flag so the expiry fade and sound fire once per countdown rather than every frame.
    /// </summary>
    bool[] powerupWarning = new bool[PlayerData.maxPowerUpsCount];
    /// <summary>
    /// Integer distance last used for the slider; starting at -100 it differs from a distance of
    /// zero, so the first pass sets the slider.
    /// </summary>
    int previousSliderDistance = -100;

    private void Awake()
    {
        ScreenType = Type.HUD;

        hintParent.gameObject.SetActive(false);
    }

    private void Start()
    {
        // Index + 1 below the checkpoint count means a next checkpoint exists; otherwise the run
        // is past the last one and is endless.
        if (PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex + 1 < LevelManager.Checkpoints.Count)
        {
            // Activates the Checkpoint Distance Bar and sets it to Active.
            sliderParent.SetActive(true);
            // Disables endless state visibility
            endlessStateObject.SetActive(false);
        }
        else
        {   
            // Disables the Checkpoint Distance Bar and sets it to Inactive
            sliderParent.SetActive(false);
            // Allows endless state visibility
            endlessStateObject.SetActive(true);
        }

        if (PersistentSingleton<GameManager>.Instance.IsBoosterActive)
        {
            boosterTimerParent.SetActive(true);
            boosterTimerText.text = PersistentSingleton<GameManager>.Instance.BoosterTimer;
        }
        else
        {
            boosterTimerParent.SetActive(false);
        }
    }

    private void Update()
    {
        if (IsVisible && PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.GAME)
        {
            UpdateIcons();
        }
    }

    private void FixedUpdate()
    {
        if (IsVisible && PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.GAME)
        {
            UpdateTimed();
        }
    }

    public void UpdateTimed()
    {
        // Throttle: with a 0.025 second gap the block runs at most about 40 times per second of
        // game time.
        if (lastDistanceUpdateTime + 0.025f < Time.time)
        {
            lastDistanceUpdateTime = Time.time;
            distanceCounter.count = PlayerData.currentFloatDistance;

            if (PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex + 1 < LevelManager.Checkpoints.Count)
            {
                prevCheckpointDistance = PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpoint.Distance;
                nextCheckpointDistance = LevelManager.Checkpoints[PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex + 1].Distance;

                // The checkpoint label is rewritten only when the target checkpoint changes.
                if (currentlyShownCheckpointDistance != nextCheckpointDistance)
                {
                    checkpointText.text = nextCheckpointDistance.ToString();
                    Debug.Log("!$! 1434324 ===="+checkpointText.text);
                    currentlyShownCheckpointDistance = nextCheckpointDistance;
                }

                if ((int) (PlayerData.currentFloatDistance) != previousSliderDistance)
                {
                    // Fraction of the way between the two checkpoints: with prev 500, next 1000
                    // and distance 750 the slider gets (750 - 500) / 500 = 0.5. It is recomputed
                    // only when the whole-number distance changes.
                    checkpointSlider.value = (PlayerData.currentFloatDistance - prevCheckpointDistance) / (nextCheckpointDistance - prevCheckpointDistance);
                    previousSliderDistance = (int) PlayerData.currentFloatDistance;
                }
                
                sliderParent.SetActive(true);
            }
            else
            {
                // When we are on Endless state, there is no realistic form to display progress between Checkpoints.
                sliderParent.SetActive(false);
            }

            if (PersistentSingleton<GameManager>.Instance.IsBoosterActive)
            {
                boosterTimerParent.SetActive(true);
                boosterTimerText.text = PersistentSingleton<GameManager>.Instance.BoosterTimer;
            }
            else
            {
                boosterTimerParent.SetActive(false);
            }
        }
    }

    private void UpdateIcons()
    {
        if (powerUpIcons == null)
        {
            return;
        }

        float timeLeft = 0;
        float fullDuration = 0;

        bool updatePerTime = false;
        // Fill amounts update at most every half second unless a power-up change forced it; the
        // warning checks below still run every frame.
        if (lastBarsUpdateTime + 0.5f < Time.time || forceUpdateBars)
        {
            updatePerTime = true;
            lastBarsUpdateTime = Time.time;
        }

        for (int i = 0; i < PlayerData.maxPowerUpsCount; i++)
        {
            // A slot counts as active only if it lies within the active list and still has time
            // left.
            if (i < Singleton<PowerUpsManager>.Instance.activePowerUps.Count 
                && Singleton<PowerUpsManager>.Instance.activePowerUpTimes[i] > 0)
            {
                PowerUpData.PowerUpType powerUpType = Singleton<PowerUpsManager>.Instance.activePowerUps[i];
                timeLeft = Singleton<PowerUpsManager>.Instance.activePowerUpTimes[i];
                fullDuration = PlayerData.powerUpsData[powerUpType].CurrentDuration();

                if (updatePerTime)
                {
                    // Remaining share of the duration: with a 10 second power-up and 4 seconds
                    // left, 1 - (10 - 4) / 10 = 0.4.
                    powerupTimers[i].fillAmount = 1 - (fullDuration - timeLeft) / fullDuration;
                }

                // Under 3.4 seconds the icon starts its PowerUpFade animation and the timeout
                // sound plays, once, until the slot's time rises above the mark again.
                if (Singleton<PowerUpsManager>.Instance.activePowerUpTimes[i] < 3.4f)
                {
                    if (!powerupWarning[i])
                    {
                        powerUpIcons[i].GetComponent<Animator>().SetTrigger("PowerUpFade");
                        AudioManager.PlaySound("powerup_timeout", false);
                        powerupWarning[i] = true;
                    }
                }
                else
                {
                    powerupWarning[i] = false;                        
                    if (powerUpIcons[i].color != Color.white)
                    {
                        powerUpIcons[i].color = Color.white;
                    }
                }
            }
            else
            {
                // Empty or expired slots are reset to white with an empty timer, touching the
                // components only when they differ.
                if (powerUpIcons[i].color != Color.white)
                {
                    powerUpIcons[i].color = Color.white;
                }
                if (powerupTimers[i].fillAmount > 0f)
                {
                    powerupTimers[i].fillAmount = 0f;
                }
            }
        }
    }

    public void UpdatePowerUps()
    {
        if (powerUpIcons == null)
        {
            powerUpIcons = new List<Image>();
            Image icon;
            for (int i = 0; i < PlayerData.maxPowerUpsCount; i++)
            {
                // Slots are created once, hidden, under the grid so its layout places them.
                icon = Instantiate<Image>(PowerUpIconPrefab, Vector3.zero, Quaternion.identity, powerUpGrid.transform);
                icon.gameObject.SetActive(false);
                powerUpIcons.Add(icon);
            }
        }

        PowerUpData currentData;
        for (int i = 0; i < PlayerData.maxPowerUpsCount; i++)
        {
            //Get current icon
            if (i < Singleton<PowerUpsManager>.Instance.activePowerUps.Count)
            {
                currentData = PlayerData.powerUpsData[Singleton<PowerUpsManager>.Instance.activePowerUps[i]];
                string iconName = currentData.levelData[currentData.UnlockedLevel].IconName;
                // If the icon's sprite name is not found, that slot keeps whatever sprite and
                // visibility it had.
                if (PersistentSingleton<ResourcesManager>.Instance.powerUpsSprites.ContainsKey(iconName))
                {
                    powerUpIcons[i].sprite = PersistentSingleton<ResourcesManager>.Instance.powerUpsSprites[iconName];
                    powerUpIcons[i].gameObject.SetActive(true);
                    AddPowerupHint(currentData.type);
                }
            }
            // Hide rest
            else
            {
                powerUpIcons[i].gameObject.SetActive(false);
            }
        }
        // After the slots are set, hints for power-ups no longer active are removed and the bars
        // are flagged for an immediate refresh.
        RemoveUnusedHints();
        forceUpdateBars = true;
    }

    void AddPowerupHint(PowerUpData.PowerUpType powerupType)
    {
        // Hints exist only when tutorials are enabled in settings.
        if (!PersistentSingleton<GameManager>.Instance.settings.Tutorials)
        {
            return;
        }        

        if (hints == null)
        {
            hints = new Dictionary<PowerUpData.PowerUpType, GameObject>();
        }

        if (!hints.ContainsKey(powerupType))
        {
            GameObject hint = PersistentSingleton<ResourcesManager>.Instance.GetPowerupHint(powerupType);
            if (hint != null)
            {
                // A type whose hint prefab is null gets no entry, so it is looked up again on the
                // next call.
                hints.Add(powerupType, Instantiate<GameObject>(hint, hintParent));
            }
        }
        // The hint parent is shown even when no hint was added.
        hintParent.gameObject.SetActive(true);
    }

    void RemoveUnusedHints()
    {
        if (!PersistentSingleton<GameManager>.Instance.settings.Tutorials)
        {
            return;
        }        

        if (hints == null)
        {
            hints = new Dictionary<PowerUpData.PowerUpType, GameObject>();
            return;
        }        

        // Keys are copied first because removing from a dictionary while enumerating its keys
        // throws.
        List<PowerUpData.PowerUpType> keys = hints.Keys.ToList();

        foreach (var key in keys)
        {
            if (!Singleton<PowerUpsManager>.Instance.activePowerUps.Contains(key))
            {
                Destroy(hints[key]);
                hints.Remove(key);
            }
        }
        
        if (hints.Count == 0)
        {
            hintParent.gameObject.SetActive(false);
        }
    }

    public void ShowPowerUpName(PowerUpData data, bool disableTutorial = false)
    {
        powerUpNameText.text = data.name;
        // Marks the power-up's tutorial as seen (0 to 1) unless disableTutorial is set; other
        // values are left alone.
        if (!disableTutorial && PlayerData.PowerUpTutorial[data.type] == 0)
        {
            PlayerData.PowerUpTutorial[data.type] = 1;
        }
    }

    public void OnButton_Pause()
    {
        PersistentSingleton<GameManager>.Instance.Pause();
    }

    public override void Show()
    {
        Debug.Log("!$! HUDScreen Show ==================================================");
        // While the game manager disables the HUD, neither this screen nor its background popup is
        // shown.
        if (PersistentSingleton<GameManager>.Instance.DisableHud)
        {
            return;
        }

        base.Show();
        ScreenManager.ShowScreen<BackgroundPopupScreen>();
    }
}
