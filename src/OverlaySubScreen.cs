/*
 * Overlay drawn over gameplay that provides a restart button and a full-screen click blocker.
 * ShowRestartButton records whether any level is marked RecentlyUnlocked. OnButton_Restart then
 * attaches either GameManager.BackToMenu or GameManager.RestartGame to ScreenHidden and hides the
 * parent screen. The restartPressed flag, which ShowRestartButton resets, lets the button act once
 * per showing. OnHidden switches the button and the blocker off again.
 */
using UnityEngine;
using UnityEngine.UI;

public class OverlaySubScreen : UIScreen
{
	public GameObject restartButton;
	public GameObject clickBlocker;
	public GameObject boostModeButtonParent;
	public GameObject boostModeHint;

	/// <summary>
	/// Set on the first restart press, so further taps before the hide completes do nothing.
	/// </summary>
	private bool restartPressed;
	/// <summary>
	/// Cached by ShowRestartButton and read at restart time to choose between going to the menu and
	/// restarting.
	/// </summary>
	private bool newLevelUnlocked;

	public void Awake()
	{
		clickBlocker.SetActive(false);
		restartButton.SetActive(false);
		boostModeHint.SetActive(false);
	}

	public void ShowBoostModeHint()
	{
		Debug.Log("!$! OverlaySubScreen ShowBoostModeHint =====================================");
		if(!PersistentSingleton<PlayerData>.Instance.PermanentBoostMode)
			boostModeHint.SetActive(false);
	}

	public void HideBoostModeHint()
	{
		boostModeHint.SetActive(false);
	}

	public void ShowRestartButton()
	{
		Debug.Log("!$! OverlaySubScreen ShowRestartButton ===========================");
		newLevelUnlocked = false;
		// Stops at the first RecentlyUnlocked entry; an empty dictionary leaves the flag false.
		foreach(var kvp in PersistentSingleton<PlayerData>.Instance.LevelUnlockStates)
		{
			if(kvp.Value == UnlockState.RecentlyUnlocked)
			{
				newLevelUnlocked = true;
				break;
			}
		}

		Show();
		
		restartButton.SetActive(true);

		restartPressed = false;
		
		boostModeButtonParent.SetActive(false);
		Debug.Log("!$! end OverlaySubScreen ShowRestartButton ===========================");
	}

	public void ShowClickBlocker()
	{
		// Shows the overlay first if needed, so the blocker is never enabled on a hidden screen.
		if(!IsVisible)
			Show();

		clickBlocker.SetActive(true);
	}

	public void HideClickBlocker()
	{
		clickBlocker.SetActive(false);
	}

	protected override void OnHidden()
	{
		restartButton.SetActive(false);
		clickBlocker.SetActive(false);
		base.OnHidden();
	}

	public void OnButton_Restart()
	{
		Debug.Log("!$! OverlaySubScreen OnButton_Restart =========================================");
		if(!restartPressed)
		{
			restartPressed = true;
			// if there's a new level unlocked, send player back to menu 
			if(newLevelUnlocked)
			{
				// Removing before adding keeps a single subscription even if restart is pressed on
				// several showings.
				ScreenHidden -= PersistentSingleton<GameManager>.Instance.BackToMenu;
				ScreenHidden += PersistentSingleton<GameManager>.Instance.BackToMenu;
			}
			else
			{
				PersistentSingleton<TransitionManager>.Instance.FadeOut(0.25f);
				ScreenHidden -= PersistentSingleton<GameManager>.Instance.RestartGame;
				ScreenHidden += PersistentSingleton<GameManager>.Instance.RestartGame;
			}
			AudioManager.PlaySound("ui_btn_restart");
			parentScreen.Hide();
		}
	}
}
