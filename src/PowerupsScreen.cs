/*
 * Power-up browser: Start builds one PowerupSelector for each key of PlayerData.powerUpsData and
 * selects the first one a frame later. SelectEntry shows the chosen power-up's details by
 * alternating between two InfoPage objects, hiding the current one and filling the other.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PowerupsScreen : UIScreen 
{
	public InfoPage[] infoPages;
	public PowerupSelector powerupSelector;
	public Transform powerupListTransform;

	/// <summary>
	/// Index of the visible InfoPage; it flips between 0 and 1.
	/// </summary>
	private int pageIterator;
	private bool isSomethingSelected;
	private PowerUpData.PowerUpType currentSelection;

    private List<PowerupSelector> powerupSelectorList;
	public void Awake()
	{
		ScreenType = Type.SubScreen;
	}

	public void Start()
	{
		Debug.Log("!$! PowerupsScreen Start ======================================================");
		CreatePowerupList();
	}

    private void CreatePowerupList()
    {
    	if(powerupSelectorList != null)
    	{
    		foreach(var value in powerupSelectorList)
    		{
    			Destroy(value.gameObject);
    		}
    	}

    	powerupSelectorList = new List<PowerupSelector>();
    	foreach(var key in PlayerData.powerUpsData.Keys)
    	{
    		var powerup = Instantiate<PowerupSelector>(powerupSelector, powerupListTransform);
    		powerup.Set(key);
    		powerupSelectorList.Add(powerup);
    	}

    	StartCoroutine(SelectFirst());
    }
    
    private IEnumerator SelectFirst()
    {
    	yield return null;
    	// Requires at least one power-up; with an empty list this index throws.
    	SelectEntry(powerupSelectorList[0].PowerupType);
    }

	/// <summary>
	/// Int overload for callers that pass the enum value as a number.
	/// </summary>
	public void SelectEntry(int enumIndex)
	{
		SelectEntry((PowerUpData.PowerUpType) enumIndex);
	}

	public void SelectEntry(PowerUpData.PowerUpType powerupType)
	{
		var powerUpData = PlayerData.powerUpsData[powerupType];
		// Locked power-ups (UnlockedLevel below 0) use the level-0 icon.
		string spriteName = powerUpData.levelData[powerUpData.UnlockedLevel < 0 ? 0 : powerUpData.UnlockedLevel].IconName;
        // Selecting the type already shown does nothing; the first call always runs because
        // isSomethingSelected starts false.
        if (currentSelection != powerupType || !isSomethingSelected)
        {
            infoPages[pageIterator].gameObject.SetActive(false);
            // With pageIterator at 0, page 0 is hidden and page 1 is filled; the next change hides
            // page 1 and fills page 0.
            pageIterator = (pageIterator + 1) % 2;
            Sprite infoSprite = PersistentSingleton<ResourcesManager>.Instance.powerUpsSprites[spriteName];
			infoPages[pageIterator].SetPage(powerupType, infoSprite);
            infoPages[pageIterator].gameObject.SetActive(true);
            currentSelection = powerupType;
            isSomethingSelected = true;
        }
	}
}
