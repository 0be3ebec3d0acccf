/*
 * Boost-mode offer sub-screen with two routes: a timed booster limited by a RewardTimer cooldown
 * from LastRewardedAdTime, and a permanent purchase through IAPManager. Show resets the unlock
 * info and dialogs, refreshes the cooldown state and fills the timer and price texts before
 * calling the base Show. The buttons activate the booster and show the activated dialog, start a
 * purchase, or show the store error popup when IAPManager isn't initialized. HideDialog closes the
 * whole screen once nothing is left to unlock.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Advertisements;

public class BoostModeScreen : UIScreen
{
    [SerializeField]
    [Space(10)]
    private GameObject WatchAdButton;
    [SerializeField]
    private GameObject BoostAlreadyActiveState;
    [SerializeField]
    private GameObject UnlockInfoParent;
    [SerializeField]
    private GameObject DialogsParent;
    [SerializeField]
    private GameObject BoostModeActivatedDialog;
    [SerializeField]
    private GameObject PurchaseCompletedDialog;
    [SerializeField]
    private GameObject RestorePurchasesButton;
    [SerializeField]
    private NGTextReplacer ActivationTimerTextReplacer;
    [SerializeField]
    private NGTextReplacer ActivatedTimeTextReplacer;
    [SerializeField]
    private NGTextReplacer PriceTextReplacer;

    /// <summary>
    /// UpdateButtons sets this value and OnButton_ShowRewardedAd compares against it. It is only
    /// current after Show or UpdateButtons has run.
    /// </summary>
    private DateTime nextRewardTime;

    private void Awake()
    {
        ScreenType = UIScreen.Type.SubScreen;
        RestorePurchasesButton.SetActive(false);
    }

    public override void Show()
    {
        UnlockInfoParent.SetActive(true);
        HideAllDialogs();
        UpdateButtons();

        ActivationTimerTextReplacer.SetInsertValues(new string[] { GlobalSettings.BoosterDurationMinutes.ToString() });
        ActivatedTimeTextReplacer.SetInsertValues(new string[] { GlobalSettings.BoosterDurationMinutes.ToString() });

        // Entry 0 shows the store price. Entry 1 is used when the store isn't initialized and has
        // no price to insert.
        if (PersistentSingleton<IAPManager>.Instance.initialized)
        {
            PriceTextReplacer.SwitchEntry(0);
            PriceTextReplacer.SetInsertValues(new string[] { IAPManager.boostModePriceString });
        }
        else
        {
            PriceTextReplacer.SwitchEntry(1);
        }



        base.Show();
    }

    protected override void OnShown()
    {
        base.OnShown();
    }

    public override void Hide()
    {
        // Closing this screen also clears the boost hint on the overlay screen.
        ScreenManager.GetScreen<OverlaySubScreen>().HideBoostModeHint();

        base.Hide();
    }

    private void UpdateButtons()
    {

        // Example: with a RewardTimer of 30, a reward taken at minute 0 gives minute 30. Until
        // then, the already-active state is shown.
        nextRewardTime = PersistentSingleton<PlayerData>.Instance.LastRewardedAdTime.AddMinutes(GlobalSettings.RewardTimer);
        BoostAlreadyActiveState.SetActive(nextRewardTime >= System.DateTime.Now);
        RestorePurchasesButton.SetActive(false);
    }

    public void OnButton_ShowRewardedAd()
    {
        Debug.Log("!$! BoostModeScreen OnButton_ShowRewardedAd ===============================================================");
        // This is the exact opposite of the >= test in UpdateButtons, so the button and the shown
        // state agree at the boundary instant.
        if (nextRewardTime < DateTime.Now)
        {
            PersistentSingleton<GameManager>.Instance.ActivateBooster();
            ShowActivatedDialog();
            UnlockInfoParent.SetActive(false);
            // Recomputes nextRewardTime from PlayerData, so the cooldown display follows whatever
            // ActivateBooster changed.
            UpdateButtons(); // update ui to reflect new nextrewardtme state
            PersistentSingleton<GameManager>.Instance.Resume();
        }
    }

    private void OnAdResultRecieved(ShowResult result, AdType adType, PlacementState state)
    {
        if (result == ShowResult.Finished)
        {
            PersistentSingleton<GameManager>.Instance.ActivateBooster();
            ShowActivatedDialog();
            UnlockInfoParent.SetActive(false);
        }
        else
        {
            ScreenManager.GetScreen<ProcessingScreen>().ShowError();
        }

        UpdateButtons(); // update ui to reflect new nextrewardtme state
        PersistentSingleton<GameManager>.Instance.Resume();
    }

    public void OnButton_UnlockNow()
    {
        if (PersistentSingleton<IAPManager>.Instance.initialized)
        {
            PersistentSingleton<IAPManager>.Instance.PurchasePermaBoost();
        }
        else
        {
            ShowStoreErrorDialog();
        }
    }

    public void OnButton_RestorePurchases()
    {
        if (PersistentSingleton<IAPManager>.Instance.initialized)
        {
            PersistentSingleton<IAPManager>.Instance.RestorePurchases();
        }
        else
        {
            ShowStoreErrorDialog();
        }
    }

    public override void Back()
    {
        Hide();
        base.Back();
    }

    private void HideAllDialogs()
    {
        Debug.Log("!$! BoostModeScreen HideAllDialogs ==================================");
DialogsParent.SetActive(false);
        BoostModeActivatedDialog.SetActive(false);
        PurchaseCompletedDialog.SetActive(false);
    }

    public void ShowActivatedDialog()
    {
        Debug.Log("!$! BoostModeScreen ShowActivatedDialog ==================================");
        // Show must come first, because Show calls HideAllDialogs, which would otherwise close the
        // dialog opened below.
        if (!this.IsVisible)
            Show();

        HideAllDialogs();
        DialogsParent.SetActive(true);
        BoostModeActivatedDialog.SetActive(true);
    }

    public void ShowPurchaseCompletedDialog()
    {
        if (!this.IsVisible)
            Show();

        // Hiding the unlock info makes a later HideDialog close the whole screen instead of just
        // the dialog layer.
        UnlockInfoParent.SetActive(false);
        HideAllDialogs();

        if (!IsVisible)
            Show();

        DialogsParent.SetActive(true);
        PurchaseCompletedDialog.SetActive(true);
    }

    public void ShowStoreErrorDialog()
    {
        HideAllDialogs();

        if (!IsVisible)
            Show();

        PopupManager.Instance.ShowProcessingError();
    }

    public void HideDialog()
    {
        // If permanent boost is owned or the unlock info is hidden, there is no offer to return
        // to, so the screen closes. Otherwise only the dialog layer goes away and the offer stays
        // visible.
        if (PersistentSingleton<PlayerData>.Instance.PermanentBoostMode || !UnlockInfoParent.activeInHierarchy)
        {
            Hide();
        }
        else
        {
            DialogsParent.SetActive(false);
        }
    }
}
