/*
 * A tile for one tank rider in a selection list. Set fills its name and icon, then Refresh shows
 * the lock overlay and a status line. Pressing the tile asks the customization screen to preview
 * that rider.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinSelector : MonoBehaviour
{
    public Text NameText;
    public Text DescriptionText;
    public Image TankRiderImage;
    public Image LockedImage;
    public TankRider.Type TankRiderType;
    private bool unlocked;

    public void Set(TankRider.Type tankRiderType)
    {
        TankRiderType = tankRiderType;
        TankRiderData tankRiderData = PersistentSingleton<ResourcesManager>.Instance.tankRiderDataList[tankRiderType];
        NameText.text = tankRiderData.Name;
        Sprite sprite;
        // If the icon name has no loaded sprite, the image keeps its current sprite, but its
        // colour is still reset to white.
        if (PersistentSingleton<ResourcesManager>.Instance.tankRiderSprites.TryGetValue(tankRiderData.IconName, out sprite))
        {
            TankRiderImage.sprite = sprite;
        }
        TankRiderImage.color = Color.white;
        Refresh();
    }

    public void OnButton_Select()
    {
        ScreenManager.GetScreen<CustomizationScreen>().PreviewTankRider(TankRiderType);
    }

    public void Refresh()
    {
        unlocked = PersistentSingleton<PlayerData>.Instance.UnlockedRiders[TankRiderType] > 0 || PersistentSingleton<PlayerData>.Instance.PermanentBoostMode;
        LockedImage.gameObject.SetActive(!unlocked);
        // The status reads Locked when the rider is locked, Selected when it is the player's
        // current rider, and is empty otherwise.
        DescriptionText.text = unlocked ? ((PlayerData.TankRiderType == TankRiderType) ? "Selected" : string.Empty) : "Locked";
    }
}
