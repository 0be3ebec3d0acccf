/*
 * Shows the end-of-run summary: distances, intel gained, the nemesis name, whether the map is
 * conquered, a reward-ad cooldown fill, and an animated bar of progress toward the next power-up
 * unlocks. Show clears the leaderboard entries, moves the game into the SUMMARY state and, unless
 * the animation has already run, calls UpdateValues, which fills the labels and builds
 * powerupUnlockList. OnShown then starts the AnimateProgress coroutine, which reads that list, so
 * UpdateValues must run first. When the list has more than one entry, input is blocked until the
 * animation ends, and AnimationPlayed stops a later Show from replaying it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SummaryScreen : UIScreen
{
    public Text distanceText;
    public Text nemesisText;
    public Text bestRunText;
    public Text totalDistanceText;
    public Text intelCollectedText;
    public GameObject newBestElement;

    public LeaderboardsElement lbElementPrefab;
    public GameObject lbContainer;

    public Text nextPowerupNameText;
    public NGTextReplacer nextPowerupStatusText;
    public Image nextPowerupImage;
    public Slider powerupProgressSlider;
    public GameObject inProgressContainer;
    public GameObject progressFullContainer;
    public GameObject rewardAdButton;
    public Image rewardTimerFill;
    public GameObject rewardTimer;

    public CanvasGroup MapCanvasGroup;
    public List<MapPanel> MapPanels;
    public float MapAlphaConquered = 0.25f;
    public GameObject ConqueredObject;

    /// <summary>
    /// Moment the rewarded ad becomes available again: the last rewarded ad time plus
    /// GlobalSettings.RewardTimer minutes.
    /// </summary>
    DateTime nextRewardTime;
    /// <summary>
    /// Leaderboard elements of this screen; Show destroys any existing ones and starts a new empty
    /// list.
    /// </summary>
    private List<LeaderboardsElement> lbList;
    /// <summary>
    /// Set when AnimateProgress finishes; while true, Show skips UpdateValues and OnShown skips the
    /// animation.
    /// </summary>
    [HideInInspector] public bool AnimationPlayed = false;
    /// <summary>
    /// AnimateProgress waits frame by frame until this is true.
    /// </summary>
    [System.NonSerialized, HideInInspector] public bool CanAnimate = true;
    /// <summary>
    /// Unlock steps between the lifetime intel before and after this run, built by UpdateValues and
    /// walked in order by AnimateProgress.
    /// </summary>
    private List<PowerUpUnlockData> powerupUnlockList;

    private bool showAdTutorial;
    private bool showIntelTutorial;
    private bool showAppRater;


    /*=====================================================================================================*/
    private void Awake()
    {
        ScreenType = Type.SubScreen;
    }
    /*=====================================================================================================*/
    public override void Show()
    {
        Debug.Log("!$! SummaryScreen Show =========================================");
        // Everything below runs only when the screen is not already visible, so repeated Show
        // calls do not rebuild it.
        if (!IsVisible)
        {
            //update map images
            foreach (MapPanel mp in MapPanels)
                mp.gameObject.SetActive(mp.Level == LevelManager.CurrentLevel);

            //lb init
            if (lbList != null)
                foreach (var item in lbList)
                    Destroy(item.gameObject);

            lbList = new List<LeaderboardsElement>();

            // Only the GAME or SUMMARY state switches to SUMMARY and offers the restart button;
            // any other state is left untouched.
            if (PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.GAME || PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.SUMMARY)
            {
                ScreenManager.GetScreen<OverlaySubScreen>().ShowRestartButton();
                PersistentSingleton<GameManager>.Instance.state = GameManager.GameState.SUMMARY;
            }

            UpdateRewardButton();

            // The map counts as conquered when the player's stored checkpoint index for this level
            // has reached the last checkpoint, or in endless mode; it is then dimmed to
            // MapAlphaConquered.
            if (LevelManager.Checkpoints.Last().Index <= PersistentSingleton<PlayerData>.Instance.CheckpointIndex[LevelManager.CurrentLevel] || PersistentSingleton<GameManager>.Instance.Mode == GameManager.GameMode.ENDLESS)
            {
                ConqueredObject.SetActive(true);
                MapCanvasGroup.alpha = MapAlphaConquered;
            }
            else
            {
                ConqueredObject.SetActive(false);
                MapCanvasGroup.alpha = 1f;
            }

            base.Show();

            // Once the animation has played, the values from the first showing are kept.
            if (!AnimationPlayed)
                UpdateValues();
        }

        Debug.Log("!$! end SummaryScreen Show =========================================");
    }
    /*=====================================================================================================*/
    protected override void OnShown()
    {
        // Same state check as in Show, so the unlock animation plays only after a run.
        if (PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.GAME || PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.SUMMARY)
        {
            if (!AnimationPlayed)
                ShowProgressAnimation();
        }

        base.OnShown();
    }
    /*=====================================================================================================*/
    public void ShowProgressAnimation()
    {
        StartCoroutine(AnimateProgress());
    }
    /*=====================================================================================================*/
    IEnumerator AnimateProgress()
    {
        Debug.Log("!! AnimateProgress =============");

        // No timeout: the coroutine stays parked for as long as CanAnimate is false.
        while (CanAnimate == false)
        {
            yield return null;
        }

        var notifierScreen = ScreenManager.GetScreen<NotifierScreen>();

        // Accumulated across all entries and never reset, so entry i's parameter time * Count - i
        // reaches 1 later for each entry: with 3 entries, entry 0 ends after about 1/3 s, entry 1
        // after 2/3 s, entry 2 after 1 s.
        float progressAnimationTime = 0f;
        int unlockShownValue = 0;
        for (int i = 0; i < powerupUnlockList.Count; i++)
        {
            UpdateUnlock(i);

            powerupProgressSlider.value = powerupUnlockList[i].startProgress;
            // Skipped when startProgress is not below currentProgress; SmoothStep clamps its
            // parameter, so at 1 it returns currentProgress exactly and the loop ends.
            while (powerupProgressSlider.value < powerupUnlockList[i].currentProgress)
            {
                progressAnimationTime += Time.deltaTime;
                powerupProgressSlider.value = Mathf.SmoothStep(powerupUnlockList[i].startProgress, powerupUnlockList[i].currentProgress, progressAnimationTime * powerupUnlockList.Count - i);
                // Counts the remaining-intel label from unlockValue - startValue toward
                // unlockValue - endValue in step with the bar, truncated to int.
                unlockShownValue = (int)Mathf.SmoothStep(powerupUnlockList[i].unlockValue - powerupUnlockList[i].startValue, powerupUnlockList[i].unlockValue - powerupUnlockList[i].endValue, progressAnimationTime * powerupUnlockList.Count - i);
                nextPowerupStatusText.SetInsertValues(new string[] { unlockShownValue.ToString() });
                yield return null;
            }

            // For every entry but the final one, announce this power-up's next level and wait
            // until the notifier closes; the bounds check keeps UnlockedLevel + 1 inside
            // levelData.
            if (powerupUnlockList.Count > 1 && i < powerupUnlockList.Count - 1 && powerupUnlockList[i].powerup.UnlockedLevel + 1 < powerupUnlockList[i].powerup.levelData.Count)
            {
                notifierScreen.ShowNewPowerUp(powerupUnlockList[i].powerup.levelData[powerupUnlockList[i].powerup.UnlockedLevel + 1]);
                while (notifierScreen.IsVisible)
                    yield return null;
            }


            // The entry flagged isLast gets a notifier without waiting and switches the panel to
            // the all-unlocked view.
            if (powerupUnlockList[i].isLast)
            {
                notifierScreen.ShowNewPowerUp(powerupUnlockList[i].powerup.levelData[powerupUnlockList[i].powerup.UnlockedLevel + 1]);
                SetUnlockedAll();
            }

        }
        // Removes the click blocker and the restart lock once every entry has been animated.
        ScreenManager.GetScreen<OverlaySubScreen>().HideClickBlocker();
        PersistentSingleton<GameManager>.Instance.restartDisabled = false;
        AnimationPlayed = true;
    }
    /*=====================================================================================================*/

    public void UpdateValues()
    {
        // Cloned because the invariant culture's format info is read-only; with a space group
        // separator, "#,0" turns 1234567 into "1 234 567".
        NumberFormatInfo formatInfo = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
        formatInfo.NumberGroupSeparator = " ";

        // In the menu state the distance label shows the level's best distance instead of the
        // current run.
        if (PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.MENU)
            distanceText.text = PersistentSingleton<PlayerData>.Instance.TopDistance[LevelManager.CurrentLevel].ToString("#,0", formatInfo);
        else
            distanceText.text = PlayerData.currentDistance.ToString("#,0", formatInfo);
        intelCollectedText.text = "+" + PlayerData.intelCollected.ToString();
        bestRunText.text = PersistentSingleton<PlayerData>.Instance.TopDistance[LevelManager.CurrentLevel].ToString("#,0", formatInfo);
        totalDistanceText.text = PlayerData.TotalStatistics.distanceTraveled.ToString("#,0", formatInfo);
        newBestElement.SetActive(Singleton<Statistics>.Instance.newRecord);
        nemesisText.text = Singleton<EnemyManager>.Instance.enemyDataDict[Singleton<Statistics>.Instance.nemesis].Name;

        // Range runs from the lifetime intel before this run (total minus this run's intel) to the
        // total after it.
        powerupUnlockList = PowerUpsManager.GetPowerupsBetween(PlayerData.TotalStatistics.intelCollected - PlayerData.intelCollected, PlayerData.TotalStatistics.intelCollected);
        // With more than one entry, the second-to-last entry's type is recorded as newly unlocked;
        // otherwise nothing is.
        if (powerupUnlockList.Count > 1)
        {
            ScreenManager.GetScreen<OverlaySubScreen>().ShowClickBlocker();
            PersistentSingleton<GameManager>.Instance.newlyUnlockedPowerup = powerupUnlockList[powerupUnlockList.Count - 2].powerup.type;
        }
        else
            PersistentSingleton<GameManager>.Instance.newlyUnlockedPowerup = null;
        InitializeUnlock();
    }
    /*=====================================================================================================*/
    private void InitializeUnlock()
    {
        // Shows the first entry as it stood when the run began: 500 needed with 420 before the run
        // shows 80. An empty list switches straight to the all-unlocked view.
        if (powerupUnlockList.Count > 0)
        {
            int intelDiff = powerupUnlockList[0].unlockValue - (PlayerData.TotalStatistics.intelCollected - PlayerData.intelCollected);
            nextPowerupNameText.text = powerupUnlockList[0].powerup.name;
            // Levels are zero-based: level 0 shows the bare name, level 1 shows the name followed
            // by 2.
            if (powerupUnlockList[0].powerupLevel > 0)
                nextPowerupNameText.text += " " + (powerupUnlockList[0].powerupLevel + 1);
            nextPowerupStatusText.SetInsertValues(new string[] { intelDiff.ToString() });
            nextPowerupImage.sprite = PersistentSingleton<ResourcesManager>.Instance.powerUpsSprites[powerupUnlockList[0].powerup.levelData[powerupUnlockList[0].powerupLevel].IconName];
            powerupProgressSlider.value = powerupUnlockList[0].startProgress;
        }
        else
            SetUnlockedAll();
    }
    /*=====================================================================================================*/
    private void UpdateUnlock(int i)
    {
        // Same layout as InitializeUnlock for entry i, but the remaining amount uses the entry's
        // endValue; the Count check only guards an empty list, so i must be a valid index.
        if (powerupUnlockList.Count > 0)
        {
            int intelDiff = powerupUnlockList[i].unlockValue - (powerupUnlockList[i].endValue);
            nextPowerupNameText.text = powerupUnlockList[i].powerup.name;
            if (powerupUnlockList[i].powerupLevel > 0)
                nextPowerupNameText.text += " " + (powerupUnlockList[i].powerupLevel + 1);
            nextPowerupStatusText.SetInsertValues(new string[] { intelDiff.ToString() });
            nextPowerupImage.sprite = PersistentSingleton<ResourcesManager>.Instance.powerUpsSprites[powerupUnlockList[i].powerup.levelData[powerupUnlockList[i].powerupLevel].IconName];
            powerupProgressSlider.value = powerupUnlockList[i].startProgress;
        }
        else
            SetUnlockedAll();
    }
    /*=====================================================================================================*/
    private void SetUnlockedAll()
    {
        inProgressContainer.SetActive(false);
        progressFullContainer.SetActive(true);
    }
    /*=====================================================================================================*/
    public void UpdateRewardButton()
    {
        nextRewardTime = PersistentSingleton<PlayerData>.Instance.LastRewardedAdTime.AddMinutes(GlobalSettings.RewardTimer);
        double rewardTimeDiff = nextRewardTime.Subtract(DateTime.Now).TotalSeconds;
        // Fraction of the cooldown elapsed: with RewardTimer 10 and 300 s left, fill = 1 - 300/600
        // = 0.5. A running cooldown is capped at 0.9 and becomes 1 only once expired; a fill of 0
        // or below leaves the previous amount.
        float fill = (float)(1f - rewardTimeDiff / (float)(GlobalSettings.RewardTimer * 60f));
        if(fill > 0 && fill < 1)
            rewardTimerFill.fillAmount = Mathf.Clamp(fill, 0, 0.9f);
        else if(fill >= 1)
            rewardTimerFill.fillAmount = 1;
    }

}
