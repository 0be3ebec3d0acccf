/*
 * Drives the main menu: it shows the selected level's name, best distance, progress percent and
 * lock state, switches levels, and routes buttons to other screens and GameManager settings. Show
 * looks for a level in the RecentlyUnlocked state. If one exists, the click blocker stays up and
 * Start switches to that level, whose SetLevelInfo call runs UnlockLevelSequence to show the
 * notifier and then mark the level Unlocked. Level changes go through ChangeLevel, which defers
 * SetLevelInfo until the camera transition ends when the screen is active. Most buttons act only
 * while GameManager is in the MENU state.
 */
using System.Collections;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MenuScreen : UIScreen
{
    #region Public variables
    public GameObject TapToPlayObject;
    public Text LevelNameText;
    public Text LevelProgressText;
    public Text LevelScoreText;
    public GameObject LevelLockedParent;
    public GameObject LevelComingSoonParent;
    public GameObject LevelUnlockingParent;
    public SimplifiedMapPanel SimplifiedMapPanel;
    #endregion

    #region Public variables
    public GameObject clickBlocker;
    public GameObject BoostModeButton;
    #endregion

    #region Private variables
    private bool newLevelUnlocked;
    private Level newLevel;
    #endregion

    #region Unity
    void Awake()
    {
        LevelLockedParent.SetActive(false);
        LevelComingSoonParent.SetActive(false);
    }
    #endregion

    #region Public functions
    public override void Show()
    {
        Debug.Log("!$! MenuScreen Show =========================================");
        newLevelUnlocked = false;
        // Only the first RecentlyUnlocked level found is kept.
        foreach(var levelState in PersistentSingleton<PlayerData>.Instance.LevelUnlockStates)
        {
            if(levelState.Value == UnlockState.RecentlyUnlocked)
            {
                newLevelUnlocked = true;
                newLevel = levelState.Key;
                break;
            }
        }

        // Blocks input until UnlockLevelSequence clears it after the notifier closes.
        clickBlocker.SetActive(newLevelUnlocked);

        if(!newLevelUnlocked)
        {
            // A locked current level falls back to Industrial instead of being shown.
            if(PersistentSingleton<PlayerData>.Instance.LevelUnlockStates[LevelManager.CurrentLevel] == UnlockState.Locked)
            {
                ChangeLevel(Level.Industrial);
            }
            else
            {
                SetLevelInfo(LevelManager.CurrentLevel);
            }
        }

        BoostModeButton.SetActive(!PersistentSingleton<PlayerData>.Instance.PermanentBoostMode && PersistentSingleton<GameManager>.Instance.IsBoosterUnlocked);
        BoostModeButton.SetActive(false); //HIDE ALL PERMA BOOST

        base.Show();
    }


    /// <summary>
    /// Unity calls Start once per component, so only a recently unlocked level that Show found
    /// before Start ran is switched to here.
    /// </summary>
    void Start()
    {
        if(newLevelUnlocked)
            ChangeLevel(newLevel);
    }

    public override void Back()
    {
        OnButton_Quit();
        // Back opens the quit confirmation, which appears only in the MENU state, before the base
        // behaviour runs.
        base.Back();
    }

    public void OnButton_Play()
    {
        // Taps while the menu screen is still transitioning do nothing.
        if(PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.MENU && !ScreenManager.GetScreen<MenuScreen>().IsTransitioning)
        {
            ScreenManager.HideScreen<MenuScreen>();
            ScreenManager.ShowScreen<TutorialScreen>();
            PersistentSingleton<GameManager>.Instance.state = GameManager.GameState.TUTORIAL;
        }
    }

    public void OnButton_PlayEndless()
    {
        ScreenManager.HideScreen<MenuScreen>();
        PersistentSingleton<GameManager>.Instance.StartGame(GameManager.GameMode.ENDLESS);
    }

    public void OnButton_Achievements()
    {
        if(PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.MENU)
        {
            ScreenManager.ShowScreen<TankProgressScreen>();
        }
    }

    public void OnButton_Quit()
    {
        if(PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.MENU)
            PopupManager.ShowDialog("Quitting", "Are you sure?", PersistentSingleton<GameManager>.Instance.QuitGame);
    }

    public void OnButton_DisableHUD(Text enabledText)
    {
        PersistentSingleton<GameManager>.Instance.DisableHud = !PersistentSingleton<GameManager>.Instance.DisableHud;
        // The label shows the enabled state, so once DisableHud becomes true it reads "HUD False".
        enabledText.text = "HUD " + !PersistentSingleton<GameManager>.Instance.DisableHud;
    }
    public void OnButton_DisableIntelPopups(Text enabledText)
    {
        PersistentSingleton<GameManager>.Instance.DisableIntelPopups = !PersistentSingleton<GameManager>.Instance.DisableIntelPopups;
        enabledText.text = "Intel Popups " + !PersistentSingleton<GameManager>.Instance.DisableIntelPopups;
    }
    public void OnButton_DisableSkwarki(Text enabledText)
    {
        PersistentSingleton<GameManager>.Instance.DisableSkwarki = !PersistentSingleton<GameManager>.Instance.DisableSkwarki;
        enabledText.text = "Skwarki " + !PersistentSingleton<GameManager>.Instance.DisableSkwarki;
    }
    public void OnButton_DisablePostProcess()
    {
        CameraScript.Instance.DisablePostProcess();
    }

    public void OnButton_LevelNext()
    {
        if(PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.MENU)
        {
            int nextLevel = Utils.Wrap((int)LevelManager.CurrentLevel + 1, 0, 2);
            ChangeLevel((Level)nextLevel);
        }
    }

    public void OnButton_LevelPrevious()
    {
        if(PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.MENU)
        {
            int previousLevel = Utils.Wrap((int)LevelManager.CurrentLevel - 1, 0, 2);
            ChangeLevel((Level)previousLevel);
        }
    }

    public void OnButton_ShowBoostModeScreen()
    {
        if(!PersistentSingleton<PlayerData>.Instance.PermanentBoostMode)
        {
            ScreenManager.ShowScreen<BoostModeScreen>();
        }
    }

    public void OnButton_Survey()
    {
        Debug.Log("!$! MenuScreen OnButton_Survey ===================================================");
    }
    #endregion

    #region Private functions
    void ChangeLevel(Level level)
    {
        if(!PersistentSingleton<LevelManager>.Instance.IsLevelLoading)
        {
            PersistentSingleton<LevelManager>.Instance.ChangeLevel(level);

            // Coroutines cannot be started on an inactive object, so an inactive screen updates
            // its texts at once.
            if(isActiveAndEnabled)
            {
                StartCoroutine(WaitAndSetLevelInfo(level));
            }
            else
            {
                SetLevelInfo(level);
            }
        }
    }

    IEnumerator WaitAndSetLevelInfo(Level level)
    {
        // Holds the text update until CameraScript reports that its transition has finished.
        while(CameraScript.Instance.isTransitioning)
            yield return null;

        SetLevelInfo(level);
    }

    void SetLevelInfo(Level level)
    {
        // A copy of the invariant format gives comma grouping, so 12345 prints as "12,345"
        // whatever the device culture.
        var numberCommaFormat = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
        LevelNameText.text = PersistentSingleton<GameDataManager>.Instance.Levels[level].Name;
        LevelScoreText.text = PersistentSingleton<PlayerData>.Instance.TopDistance[level].ToString("#,0", numberCommaFormat);

        // Percent of the last checkpoint's distance reached: a top distance of 750 with the last
        // checkpoint at 1000 gives 75. The clamp keeps runs past the end at 100, and the "#,0"
        // format rounds 74.6 to "75".
        float progressPercent = (PersistentSingleton<PlayerData>.Instance.TopDistance[level] / (float)PersistentSingleton<GameDataManager>.Instance.Levels[level].Checkpoints.Last().Distance) * 100;
        progressPercent = Mathf.Clamp(progressPercent, 0, 100);

            LevelProgressText.text = progressPercent.ToString("#,0", numberCommaFormat) + "%";

        var levelPlayable = PersistentSingleton<GameDataManager>.Instance.Levels[level].Playable;

        // Unplayable levels show only the coming-soon panel; playable ones show either the lock or
        // tap-to-play, plus the unlocking panel while RecentlyUnlocked.
        LevelComingSoonParent.SetActive(!levelPlayable);
        LevelLockedParent.SetActive(PersistentSingleton<PlayerData>.Instance.LevelUnlockStates[level] == UnlockState.Locked && levelPlayable);
        TapToPlayObject.SetActive(PersistentSingleton<PlayerData>.Instance.LevelUnlockStates[level] != UnlockState.Locked && levelPlayable);
        LevelUnlockingParent.SetActive(PersistentSingleton<PlayerData>.Instance.LevelUnlockStates[level] == UnlockState.RecentlyUnlocked && levelPlayable);

        if(PersistentSingleton<PlayerData>.Instance.LevelUnlockStates[level] == UnlockState.RecentlyUnlocked)
        {
            if(levelPlayable)
            {
                StartCoroutine(UnlockLevelSequence(level));
            }
        }

        SimplifiedMapPanel.Refresh(level);
    }

    IEnumerator UnlockLevelSequence(Level level)
    {
        var notifierScreen = ScreenManager.GetScreen<NotifierScreen>();
        // Waits four seconds before the notifier, then waits until it is dismissed; the level
        // stays RecentlyUnlocked until then, so another Show would pick it again.
        yield return new WaitForSeconds(4.0f);

        notifierScreen.ShowUnlockedLevel();

        while(notifierScreen.IsVisible)
            yield return null;

        clickBlocker.SetActive(false);
        PersistentSingleton<PlayerData>.Instance.LevelUnlockStates[level] = UnlockState.Unlocked;
    }

    public void BuyPermaBoost()
    {
        PersistentSingleton<IAPManager>.Instance.PurchasePermaBoost();
    }

    public void DisablePermaBoost()
    {
        PersistentSingleton<PlayerData>.Instance.DisablePermaBoost();
    }
    #endregion
}
