/*
 * Achievement gallery sub-screen. Each Show rebuilds a medal grid from the Achievements
 * singleton's data, skipping the None, Sonic and COUNT entries, and fills a detail panel for the
 * selected medal. Medal sprites from Textures/medals are matched by position, so the nth shown
 * achievement uses the nth loaded sprite. The grand-prize object appears only when every shown
 * achievement is completed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class AchievementsScreen : UIScreen
{

    public GameObject medalPrefab;
    GridLayoutGroup gridLayout;
    List<Sprite> medalSprites;
    public Text achievementNameText;
    public Text achievementDescriptionText;
    public Text achievementProgressText;
    public Image achievementImage;
    public GameObject GrandPrizeAchievementObject;
    List<GameObject> medals;

    void Awake()
    {
        gridLayout = transform.GetComponentInChildren<GridLayoutGroup>();
        // The index into this list is the running count of shown icons. There must be at least as
        // many sprites as shown achievements, or the lookup throws.
        medalSprites = new List<Sprite>(Resources.LoadAll<Sprite>("Textures/medals"));
        ScreenType = UIScreen.Type.SubScreen;
    }

    public override void Show()
    {
        // Returning early keeps the grid from being rebuilt when Show is called on a screen that
        // is already visible.
        if (IsVisible)
            return;

        base.Show();
        GenerateIcons();
    }

    public void OnButton_Back()
    {
        ScreenManager.HideScreen<AchievementsScreen>();
    }

    public void SelectAchievement(Achievements.AchievementType aType, int index)
    {
        achievementNameText.text = PersistentSingleton<Achievements>.Instance.achievementData[aType].name;
        achievementDescriptionText.text = PersistentSingleton<Achievements>.Instance.achievementData[aType].description;
        achievementProgressText.text = PersistentSingleton<Achievements>.Instance.GetAchievementCurrentValue(aType) + "/" +
                                       PersistentSingleton<Achievements>.Instance.achievementData[aType].count;
        achievementImage.sprite = medalSprites[index];
        if (PlayerData.CompletedAchievements.IsSet(aType))
        {
            achievementImage.color = Vector4.one;
        }
        else
        {
            achievementImage.color = new Vector4(0.14f, 0.11f, 0.219f, 0.2f);
        }
    }

    public void GenerateIcons()
    {
        int index = 0;
        bool allCompleted = true;
        // Icons from the previous Show are destroyed before the list is replaced, so reopening the
        // screen doesn't stack duplicate medals in the grid.
        if (medals != null)
        {
            foreach (var item in medals)
            {
                Destroy(item);
            }
        }

        // Falls back to the lookup if Awake has not yet set the grid.
        if (gridLayout == null)
            gridLayout = transform.GetComponentInChildren<GridLayoutGroup>();

        medals = new List<GameObject>();

        foreach (var aType in PersistentSingleton<Achievements>.Instance.achievementData.Keys)
        {
            if (aType == Achievements.AchievementType.None ||
                aType == Achievements.AchievementType.Sonic ||
                aType == Achievements.AchievementType.COUNT)
                continue;

            AchievementIcon icon = Instantiate(medalPrefab, Vector3.zero, Quaternion.Euler(0, 0, 0), gridLayout.transform).GetComponent<AchievementIcon>();
            icon.AchievementType = aType;
            icon.AchievementIndex = index;
            icon.SetAchievement(medalSprites[index],PlayerData.CompletedAchievements.IsSet(aType));
            // Once any shown achievement is incomplete, the flag stays false for the rest of the
            // loop. If no achievements are shown, it stays true and the grand prize appears.
            if(allCompleted)
                allCompleted = PlayerData.CompletedAchievements.IsSet(aType);

            if (index == 0)
            {
                SelectAchievement(aType, index);    // Select first achievement on list.
            }

            index++;
            medals.Add(icon.gameObject);
        }

        GrandPrizeAchievementObject.SetActive(allCompleted);
    }
}
