/*
 * One entry in the power-up list: Set fills the name, level label and icon from
 * PlayerData.powerUpsData, and the select button passes the stored type to PowerupsScreen.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerupSelector : MonoBehaviour 
{
	public Text NameText;
	public Text LevelText;
	public Image PowerupImage;
	public Image LockedImage;

	public PowerUpData.PowerUpType PowerupType;

	public void Set(PowerUpData.PowerUpType powerupType)
	{
		PowerupType = powerupType;
		var data = PlayerData.powerUpsData[powerupType];
		NameText.text = data.name;
		// A negative UnlockedLevel marks a locked power-up, which gets a dimmed level-0 icon and
		// the lock overlay.
		if(data.UnlockedLevel < 0)
		{
			LockedImage.gameObject.SetActive(true);
			PowerupImage.color = new Color(0.15f, 0.15f, 0.15f, 0.75f);
			LevelText.text = "Research in progress";
			PowerupImage.sprite = PersistentSingleton<ResourcesManager>.Instance.powerUpsSprites[data.levelData[0].IconName];
		}
		else
		{
			PowerupImage.color = Color.white;
			LockedImage.gameObject.SetActive(false);
			// UnlockedLevel is zero-based, so 0 is shown as Level 1.
			LevelText.text = "Level " + (data.UnlockedLevel + 1);
			PowerupImage.sprite = PersistentSingleton<ResourcesManager>.Instance.powerUpsSprites[data.levelData[data.UnlockedLevel].IconName];
		}
	}

	public void OnButton_Select()
	{
		ScreenManager.GetScreen<PowerupsScreen>().SelectEntry(PowerupType);
	}
}
