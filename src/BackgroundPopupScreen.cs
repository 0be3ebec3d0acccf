/*
 * Shows banner text, but ShowText does nothing while the game manager's HUD is disabled.
 */
using UnityEngine;
using TMPro;

public class BackgroundPopupScreen : UIScreen
{
    public TextMeshProUGUI achievementText;
    public bool ForceHidden;

    void Awake()
    {
    }

    public void ShowText(string text)
    {
        if (PersistentSingleton<GameManager>.Instance.DisableHud)
            return;

        achievementText.text = text;
        // Turning the object off and then on re-runs OnEnable on its components, even when it was
        // already active.
        achievementText.gameObject.SetActive(false);
        achievementText.gameObject.SetActive(true);
    }
}
