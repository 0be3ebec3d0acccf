/*
 * Pop-up that explains a power-up: ShowTutorial shows the screen, fills in its name and tutorial
 * text, locks input and freezes time, and OnButton_Continue undoes both and hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerUpTutorialScreen : UIScreen 
{
	public Image          highlightImage;
	public Text           headerText;               
	public Text           descriptionText;
	public Text           nameText;


	private bool initialized;
	
	private void Awake()
	{
		Initialize();
	}

	public void Initialize()
	{
		initialized = true;
	}

	public void ShowTutorial(PowerUpData data)
	{
		ScreenManager.ShowScreen<PowerUpTutorialScreen>();
		if(!initialized)
        {
            Initialize();
        }

		descriptionText.text = data.tutorialText;
		nameText.text = data.name;
		InputManager.Lock();
		// A time scale of 0 stops scaled time until OnButton_Continue sets it back to 1.
		Time.timeScale = 0;
		AudioManager.PlaySound("show_hint");
	}

	public void OnButton_Continue()
	{
		InputManager.Unlock();
		Time.timeScale = 1;
		ScreenManager.HideScreen<PowerUpTutorialScreen>();
	}
}
