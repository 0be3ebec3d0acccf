/*
 * Shows one achievement medal in the grid and, when pressed, asks AchievementsScreen to show the
 * details for its type and index.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementIcon : MonoBehaviour
{
    public Achievements.AchievementType AchievementType;
    public Image icon;

    [HideInInspector]
    public int AchievementIndex;

    /// <summary>
    /// Completed medals are drawn untinted; others get the same fixed tint that
    /// AchievementsScreen.SelectAchievement uses.
    /// </summary>
    public void SetAchievement(Sprite sprite, bool completed = false)
    {
        icon.sprite = sprite;
        if (completed)
        {
            icon.color = Vector4.one;
        }
        else
        {
            icon.color = new Vector4(0.14f, 0.11f, 0.219f, 0.2f);
        }
    }

    public void OnButton_Icon()
    {
        ScreenManager.GetScreen<AchievementsScreen>().SelectAchievement(AchievementType, AchievementIndex);
    }


}
