/*
 * Runs the options screen: sound sliders, tutorial toggle, social login, purchase restore and
 * progress reset, each shown as a content page through PopupManager. Awake hides every content
 * page, every DisableOnAndroid entry and the child button named btn_option_06. Settings live on
 * GameManager.settings with volumes from 0 to 1, while the sliders use 0 to 100, and Hide saves
 * everything through GameManager.SaveAll.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OptionsScreen : UIScreen
{
    #region Public variables
    public List<GameObject> DisableOnAndroid;
    public GameObject pageElement;
    public List<GameObject> contentElements;
    public NGTextReplacer TutorialsOnOffReplacer;
    public Slider bgmSlider;
    public Slider sfxSlider;
    public Slider ambientSlider;
    #endregion

    #region Unity
    private void Awake()
    {

        Debug.Log("!$! OptionsScreen Awake ============================================");
        foreach(var element in contentElements)
        {
            element.SetActive(false);
            Debug.Log("!$! **************" + element.name);
        }

        foreach(var element in DisableOnAndroid)
        {
            element.SetActive(false);
            Debug.Log("!$! ******222********" + element.name);
        }

        foreach(var b in GetComponentsInChildren<Button>())
        {
            Debug.Log("!$! ------------------------------=" + b.name);
            // Matched by exact object name, so renaming that button in the scene stops it being
            // hidden.
            if("btn_option_06".Equals(b.name))
            {
                b.gameObject.SetActive(false);
            }
        }

        Debug.Log("!$! end OptionsScreen Awake ============================================");
    }

    public override void Show()
    {
        Debug.Log("!$! OptionsScreen Show ============================================");
        // Entry 0 of the replacer stands for tutorials on and entry 1 for off.
        TutorialsOnOffReplacer.SwitchEntry(PersistentSingleton<GameManager>.Instance.settings.Tutorials ? 0 : 1);

        base.Show();
    }
    #endregion

    #region Private functions
    private void UpdateContent()
    {
        // Settings are scaled to slider units; the int cast truncates, so 0.755 becomes 75.
        bgmSlider.value = (int) (PersistentSingleton<GameManager>.Instance.settings.BGMVolume * 100);
        sfxSlider.value = (int) (PersistentSingleton<GameManager>.Instance.settings.SFXVolume * 100);
        ambientSlider.value = (int) (PersistentSingleton<GameManager>.Instance.settings.AmbientVolume * 100);
    }
    #endregion

    #region Public functions
    public void ChangeContent(int index)
    {
        Debug.Log("!$! OptionsScreen ChangeContent ====================================="+ index);
        // Only one content page opens at a time, and the sliders are refreshed first so the page
        // shows the stored values.
        if(!PopupManager.IsShowingPage)
        {
            UpdateContent();
            PopupManager.ShowContentPage(contentElements[index], transform.parent);
        }
    }

    public void ShowAwesomePopup()
    {
        PopupManager.ShowDialog("Awesome Popup", "Awesome, isn't it?", ShowAwesomePopup);
    }

    public void OnSlider_MusicVolume(Slider slider)
    {
        // A slider value of 75 is stored as 0.75.
        PersistentSingleton<GameManager>.Instance.settings.BGMVolume = slider.value / 100f;
    }

    public void OnSlider_EffectsVolume(Slider slider)
    {
        PersistentSingleton<GameManager>.Instance.settings.SFXVolume = slider.value / 100f;
    }

    public void OnSlider_AmbientVolume(Slider slider)
    {
        PersistentSingleton<GameManager>.Instance.settings.AmbientVolume = slider.value / 100f;
    }
    public void OnButton_RestorePurchases()
    {
        // Goes back a content page before starting the restore.
        PopupManager.Instance.PreviousContentPage();
        PersistentSingleton<IAPManager>.Instance.RestorePurchases();
    }

    public void OnButton_ResetProgress()
    {
        // All player data is reset, then the page closes and the game returns to the menu, in that
        // order.
        PersistentSingleton<PlayerData>.Instance.ResetAllData();

        PopupManager.Instance.PreviousContentPage();

        PersistentSingleton<GameManager>.Instance.BackToMenu();
    }

    public void OnButton_TutorialToggle()
    {
        PersistentSingleton<GameManager>.Instance.settings.Tutorials = !PersistentSingleton<GameManager>.Instance.settings.Tutorials;
        TutorialsOnOffReplacer.SwitchEntry(PersistentSingleton<GameManager>.Instance.settings.Tutorials ? 0 : 1);
    }

    public void OnButton_FacebookLogout()
    {
        // Acts as a toggle: logged-out players log in, and anyone else logs out.
        if(PersistentSingleton<PlayerData>.Instance.SocialStatus == SocialStatus.LoggedOut)
        {
            PersistentSingleton<SocialManager>.Instance.LogIn();
        }
        else
        {
            PersistentSingleton<SocialManager>.Instance.LogOut();
        }
    }

    public override void Hide()
    {
        // Saving here means slider and toggle changes persist whenever the screen closes.
        PersistentSingleton<GameManager>.Instance.SaveAll();
        base.Hide();
    }

    public void OnButton_RateApp()
    {
        SocialManager.ShowTOS();
    }
    #endregion
}
