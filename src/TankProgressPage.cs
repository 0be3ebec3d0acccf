/*
 * Fills one page of the tank research view: the page is one entry of PlayerData.TankTierList, and
 * its cards show consecutive entries of SortedPowerupLevelData that come after all earlier tiers'
 * power-ups. Each card is marked completed, current (partly filled) or locked by comparing its
 * index with GetNextPowerupIndex, and those results drive the header texts and slider. Cards are
 * created on the first ShowPage from ProjectCardPrefab, which TankProgressScreen assigns
 * beforehand.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TankProgressPage : UIScreen
{
    public Text VersionText;
    public Text ProgressText;
    public Slider ProgressSlider;
    public Image TankImage;
    public Transform[] PowerupSlots;
    [HideInInspector] public ProjectCard ProjectCardPrefab;
    /// <summary>
    /// One card per slot, created by Initialize.
    /// </summary>
    ProjectCard[] ProjectCards;

    bool initialized = false;

    /*=====================================================================================================*/
    private void Initialize()
    {
        ProjectCards = new ProjectCard[PowerupSlots.Length];
        for (int i = 0; i < PowerupSlots.Length; i++)
            ProjectCards[i] = Instantiate(ProjectCardPrefab, PowerupSlots[i]);

        initialized = true;
    }
    /*=====================================================================================================*/
    public void ShowPage(int pageIndex)
    {
        int completedCount = 0;
        float currentProgress = 0f;

        if (!initialized)
            Initialize();

        int currentIndex = Singleton<PowerUpsManager>.Instance.GetNextPowerupIndex();
        // Start of this page in the sorted list: with tier counts 4, 5 and 6, page 2 starts at 4 +
        // 5 = 9.
        int pageStartIndex = PersistentSingleton<PlayerData>.Instance.TankTierList.Take(pageIndex).Sum(s => s.PowerupCount);
        int pagePowerupCount = PersistentSingleton<PlayerData>.Instance.TankTierList[pageIndex].PowerupCount;

        for (int i = 0; i < ProjectCards.Length; i++)
        {
            int index = pageStartIndex + i;
            // Slots beyond this tier's count or past the end of the data are hidden.
            if (index < Singleton<PowerUpsManager>.Instance.SortedPowerupLevelData.Count && i < pagePowerupCount)
            {
                PowerUpLevelData levelData = Singleton<PowerUpsManager>.Instance.SortedPowerupLevelData[index];
                ProjectCards[i].gameObject.SetActive(true);
                ProjectCards[i].Icon.sprite = PersistentSingleton<ResourcesManager>.Instance.powerUpsSprites[levelData.IconName];
                ProjectCards[i].NameText.text = levelData.PowerUpData.name;
                if (levelData.Level > 1)
                    ProjectCards[i].NameText.text += " " + levelData.Level.ToString();

            }
            else
                ProjectCards[i].gameObject.SetActive(false);

            ProjectCards[i].ProgressParent.SetActive(false);

            // A negative next index means everything is researched; completed cards are counted
            // and skip the remaining checks.
            if (index < currentIndex || currentIndex < 0)
            {
                if (i < pagePowerupCount)
                {
                    ProjectCards[i].ProgressImage.fillAmount = 1;
                    ProjectCards[i].UnlockedParent.SetActive(true);
                    ProjectCards[i].LockedParent.SetActive(false);
                    completedCount++;
                    continue;
                }
            }

            if (index > currentIndex)
            {
                ProjectCards[i].ProgressImage.fillAmount = 0;
                ProjectCards[i].UnlockedParent.SetActive(false);
                ProjectCards[i].LockedParent.SetActive(true);
            }

            if (index == currentIndex && i < pagePowerupCount)
            {
                // Progress runs from the previous entry's RequiredIntel: with 200 before, 500 here
                // and 350 collected it is 0.5, mapped between the card's MinFill and MaxFill.
                int prevRange = index != 0 ? Singleton<PowerUpsManager>.Instance.SortedPowerupLevelData[index - 1].RequiredIntel : 0;
                currentProgress = (float)(PlayerData.TotalStatistics.intelCollected - prevRange) / (float)(Singleton<PowerUpsManager>.Instance.SortedPowerupLevelData[index].RequiredIntel - prevRange);
                ProjectCards[i].ProgressImage.fillAmount = Mathf.Lerp(ProjectCards[i].MinFill, ProjectCards[i].MaxFill, currentProgress);

                ProjectCards[i].UnlockedParent.SetActive(true);
                ProjectCards[i].LockedParent.SetActive(false);
                ProjectCards[i].ProgressParent.SetActive(true);
            }
        }


        // Pages are labelled one-based with one decimal, so page 0 shows 1.0.
        VersionText.text = (pageIndex + 1).ToString("0.0");
        ProgressText.text = completedCount + "/" + pagePowerupCount;
        // Completed cards plus the partial current card over the tier size: 2 completed and 0.5 of
        // the next out of 4 gives 0.625; currentProgress stays 0 on pages without the current
        // card.
        ProgressSlider.value = (completedCount + currentProgress) / pagePowerupCount;
    }
}
