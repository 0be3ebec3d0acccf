/*
 * Fills a detail page for one tank rider from resource data and shows the matching controls. The
 * buy container shows while the rider is locked, select while it is unlocked but not chosen, and
 * selected when it is the player's current rider. SetPage must run first, because RefreshButtons
 * and the press handler read the rider type and data it stores.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinInfoPage : InfoPage {
    private Sprite defaultSprite;
    public Text priceText;
    public GameObject topButtonParent;
    public GameObject unlockContainer;
    public GameObject selectContainer;
    public GameObject selectedContainer;

    private bool unlocked;
    private bool isSkinSelected;
    private TankRider.Type riderType;
    private TankRiderData tankRiderData;

    public void SetPage(TankRider.Type tankRiderType)
    {
        riderType = tankRiderType;

        // The sprite the preview holds before the first SetPage is kept as the fallback for riders
        // whose preview icon has no loaded sprite. Capturing it only once keeps a rider's own
        // sprite from becoming the fallback.
        if (defaultSprite == null)
        {
            defaultSprite = preview.sprite;
        }

        tankRiderData = PersistentSingleton<ResourcesManager>.Instance.tankRiderDataList[riderType];

        nameText.text = tankRiderData.Name;
        descText.text = tankRiderData.Description;
        Sprite sprite;
        if (PersistentSingleton<ResourcesManager>.Instance.tankRiderSprites.TryGetValue(tankRiderData.PreviewIconName, out sprite))
        {
            preview.sprite = sprite;
        }
        else
        {
            preview.sprite = defaultSprite;
        }
        priceText.text = tankRiderData.PriceCoins.ToString();
        RefreshButtons();
    }

    public void RefreshButtons() {
        // PermanentBoostMode counts every rider as unlocked, whatever its stored unlock count.
        unlocked = PersistentSingleton<PlayerData>.Instance.UnlockedRiders[riderType] > 0 || PersistentSingleton<PlayerData>.Instance.PermanentBoostMode;
        unlockContainer.SetActive(!unlocked);

        isSkinSelected = (PlayerData.TankRiderType == riderType);
        selectedContainer.SetActive(isSkinSelected);
        selectContainer.SetActive(unlocked && !isSkinSelected);

        // A disabled rider hides the top buttons even when it is unlocked.
        if (tankRiderData.Disabled || !unlocked)
        {
            topButtonParent.SetActive(false);
        }
        else
        {
            topButtonParent.SetActive(true);
        }
    }

    public void OnButton_Press()
    {
        if (unlocked)
        {
            ScreenManager.GetScreen<CustomizationScreen>().SelectTankRider();
            // After SelectTankRider returns, only the selected state is read again from
            // PlayerData.TankRiderType. The unlock and top-button states are not recomputed here.
            isSkinSelected = (PlayerData.TankRiderType == riderType);
            selectedContainer.SetActive(isSkinSelected);
            selectContainer.SetActive(unlocked && !isSkinSelected);
        }
        else
        {
            // A locked rider passes the press to the customization screen's Buy. This page's
            // buttons change only when RefreshButtons is called again.
            ScreenManager.GetScreen<CustomizationScreen>().Buy();
        }
    }
}
