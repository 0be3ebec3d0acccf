/*
 * Pause menu: Back resumes the game before the base Back runs, Quit returns to the menu, and Show
 * plays a pause sound first.
 */
using UnityEngine;

public class PauseScreen : UIScreen
{
	public override void Back()
	{
		Debug.Log("!$! PauseScreen Back ==============================================");
		OnButton_Resume();
		base.Back();
	}

	public void OnButton_Resume()
	{
		PersistentSingleton<GameManager>.Instance.Resume();
	}

	public void OnButton_Quit()
	{
		PersistentSingleton<GameManager>.Instance.BackToMenu();
	}

	public override void Show()
	{
		AudioManager.PlaySound("ui_pause");
		base.Show();
	}
}
