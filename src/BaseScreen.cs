/*
 * Top-level screen base. Show toggles the close button from disableCloseButton and, outside the
 * menu, shows and focuses the summary button. Outside the menu, Back fades out and returns to the
 * menu once this screen reports that it is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseScreen : UIScreen
{

    public bool AutoHideChildren;
    public Button closeButton;

    [HideInInspector]
    public bool disableCloseButton = false;

    public GameObject summaryButton = null;

    void Awake()
    {
        ScreenType = UIScreen.Type.BaseScreen;
    }

    public override void Show()
    {
        base.Show();


        // Disable close button where specfified.
        if (closeButton != null)
            closeButton.gameObject.SetActive(!disableCloseButton);


        // handle summary button for IAP summary window
        if (summaryButton)
        {
            if (PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.MENU)
            {
                summaryButton.SetActive(false);
            }
            else
            {
                summaryButton.SetActive(true);
                summaryButton.GetComponent<Button>().Select();
            }
        }
    }

    public override void Hide()
    {
        base.Hide();
    }

    public override void Back()
    {
        // In the menu, Back only hides the overlay and this screen, without fading or leaving.
        if (PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.MENU)
        {
            // Do nothing
        }
        else
        {
            PersistentSingleton<TransitionManager>.Instance.FadeOut(0f);
            // Removing the handler before adding it keeps BackToMenu subscribed once, so repeated
            // Back calls don't return to the menu several times.
            ScreenHidden -= BackToMenu;
            ScreenHidden += BackToMenu;
        }

        ScreenManager.HideScreen<OverlaySubScreen>();
        Hide();
        base.Back();
    }

    void BackToMenu()
    {
        PersistentSingleton<GameManager>.Instance.BackToMenu();
    }

    public void OnButton_Close()
    {
        Back();
    }
}
