/*
 * Displays one-off notices on a shared panel: a new power-up with its hint, a level unlock,
 * tutorial texts and an app rating prompt. Each Show method first calls Initialize, which hides
 * every optional part, re-enables tap to close and plays the unlock jingle. It then turns on its
 * own part and picks an NGTextReplacer entry before showing the screen.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class NotifierScreen : UIScreen
{
    public GameObject mainObjectParent;
    public GameObject powerupInfoContainer;
    public GameObject powerupIcon;
    public NGTextReplacer infoTextReplacer;
    public GameObject appRaterParent;

    public Color color = Color.black;

    private bool hideOnTap = true;

    #region Private functions
    private void Initialize()
    {
        HideAll();
        hideOnTap = true;
        AudioManager.PlayJingle("unlock_powerup");

    }
    private void HideAll()
    {
        infoTextReplacer.gameObject.SetActive(false);
        powerupInfoContainer.SetActive(false);
        appRaterParent.SetActive(false);
        mainObjectParent.SetActive(true);
    }

    private void SetText(int entryIndex)
    {
        infoTextReplacer.gameObject.SetActive(true);
        infoTextReplacer.SwitchEntry(entryIndex);
    }
    #endregion
    #region Public functions
    public void ShowNewPowerUp(PowerUpLevelData powerupData)
    {
        Initialize();

        mainObjectParent.SetActive(true);
        powerupInfoContainer.SetActive(true);
        powerupIcon.GetComponent<Image>().sprite = PersistentSingleton<ResourcesManager>.Instance.powerUpsSprites[powerupData.IconName];

        // Removes the previous power-up's hint while keeping the icon, so hints do not pile up
        // across notices.
        foreach(Transform child in powerupInfoContainer.transform)
        {
            if(child != powerupIcon.transform)
            {
                Destroy(child.gameObject);
            }
        }


        var go = PersistentSingleton<ResourcesManager>.Instance.GetPowerupHint(powerupData.Type);

        if(go != null)
        {
            var obj = Instantiate(go, powerupInfoContainer.transform);
            // Every Image in the new hint is tinted with the color field, which is black by
            // default.
            obj.GetComponentsInChildren<Image>().ToList().ForEach(s => s.color = color);

        }
        SetText(0);
        Show();
    }
    public void ShowAppRater()
    {
        Debug.Log("!$! NotifierScreen ShowAppRater =============================");
        Initialize();
        // The rating prompt ignores taps on the background, so only the rating buttons or Back
        // close it.
        hideOnTap = false;
        appRaterParent.SetActive(true);
        Show();
    }

    public void ShowUnlockedLevel()
    {
        Initialize();
        SetText(1);
        Show();
    }

    public void ShowIntelTutorial()
    {
        Initialize();
        SetText(2);
        Show();
    }

    public void ShowAdTutorial()
    {
        Initialize();
        SetText(3);
        Show();
    }

    public void ButtonContinue()
    {
        if(hideOnTap)
            Hide();
    }

    public override void Back()
    {
        Hide();
        base.Back();
    }
    #endregion
    #region App Rater Functions
    public void RateNow()
    {
        SocialManager.RateApp();
        Hide();
    }

    public void RateLater()
    {
        // Records when the reminder was deferred, both as wall-clock time and as total time
        // played.
        PersistentSingleton<PlayerData>.Instance.LastRateReminderTime = DateTime.Now;
        PersistentSingleton<PlayerData>.Instance.LastRateReminderGameTime = PlayerData.TotalStatistics.timePlayed;
        Hide();
    }

    public void RateNever()
    {
        // Declining for good sets the same AppRated flag as rating.
        PersistentSingleton<PlayerData>.Instance.AppRated = true;
        Hide();
    }
    #endregion
}
