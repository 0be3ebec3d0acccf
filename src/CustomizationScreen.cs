/*
 * Shop and selection screen for tank riders. Start builds one selector per entry in the resources
 * manager's rider data and, a frame later, previews the player's current rider. Previews alternate
 * between two detail pages, so the page in view is switched off and the other one is filled in.
 * Select and Buy both act on the rider previewed last. Show re-reads the coins and refreshes every
 * selector.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class CustomizationScreen : UIScreen
{
    public SkinInfoPage infoPage;
    SkinInfoPage [] infoPages;
    public SkinSelector skinSelector;
    public Transform skinListTransform;
    public Text coinCountText;
    public Text riderPriceText;
    public GameObject unlockButton;
    public GameObject selectButton;
    int pageIterator = 0;
    bool isSomethingSelected;
    TankRider.Type currentSelection;
    List<SkinSelector> skinSelectorList;
    public void Awake()
    {
        ScreenType = Type.SubScreen;
        // Two pages: the assigned one plus a clone under the same parent, and pageIterator indexes
        // into this pair.
        infoPages = new SkinInfoPage[] {infoPage, Instantiate<SkinInfoPage>(infoPage, infoPage.transform.parent)};
        foreach(InfoPage page in infoPages)
        {
            page.gameObject.SetActive(true);
        }
    }

    public void Start()
    {
        CreateList();
        UpdateCoins();
    }

    public override void Show()
    {
        UpdateCoins();
        RefreshList();
        base.Show();
    }

    void CreateList()
    {
        if (skinSelectorList != null)
        {
            foreach(SkinSelector rider in skinSelectorList)
            {
                Destroy(rider.gameObject);
            }
        }

        skinSelectorList = new List<SkinSelector>();
        foreach(TankRider.Type type in PersistentSingleton<ResourcesManager>.Instance.tankRiderDataList.Keys)
        {
            SkinSelector currentSelector = Instantiate<SkinSelector>(skinSelector, skinListTransform);
            currentSelector.Set(type);
            skinSelectorList.Add(currentSelector);
        }

        StartCoroutine(SelectFirst());
    }

    public void RefreshList()
    {
        if (skinSelectorList != null)
        {
            foreach(SkinSelector rider in skinSelectorList)
            {
                rider.Refresh();
            }
            // Only the page in view refreshes its buttons; the hidden one is refilled when it next
            // becomes current.
            infoPages[pageIterator].RefreshButtons();
        }
    }
        
    IEnumerator SelectFirst()
    {
        // Waits one frame so the preview runs after the selectors created this frame have started.
        yield return null;
        PreviewTankRider(PlayerData.TankRiderType);
    }

    void UpdateCoins()
    {
        coinCountText.text = PersistentSingleton<PlayerData>.Instance.Coins.ToString();
    }

    /// <summary>
    /// Lets inspector-wired events, which can pass an int but not this enum, reach the typed
    /// overload.
    /// </summary>
    public void PreviewTankRider(int enumIndex)
    {
        PreviewTankRider((TankRider.Type) enumIndex);
    }

    public void PreviewTankRider(TankRider.Type tankRiderType)
    {
        TankRiderData rider = PersistentSingleton<ResourcesManager>.Instance.tankRiderDataList[tankRiderType];
        // Flips pages only for a different rider: with pageIterator 0, page 0 is hidden, the index
        // becomes (0 + 1) % 2 = 1, and page 1 is filled and shown.
        if (currentSelection != tankRiderType || !isSomethingSelected)
        {
            infoPages[pageIterator].gameObject.SetActive(false);
            pageIterator = (pageIterator + 1) % 2;
            infoPages[pageIterator].SetPage(tankRiderType);
            infoPages[pageIterator].gameObject.SetActive(true);
            currentSelection = tankRiderType;
        }
    }

    public void SelectTankRider()
    {
        TankRider.Type type = currentSelection;
        // Changes rider only if it is unlocked (count above zero) or permanent boost mode is on;
        // the list is refreshed either way.
        if (PersistentSingleton<PlayerData>.Instance.UnlockedRiders[type] > 0 || PersistentSingleton<PlayerData>.Instance.PermanentBoostMode)
        {
            PersistentSingleton<GameManager>.Instance.ChangeTankRider(type);
        }
        RefreshList();
    }

    public void Buy()
    {
        TankRider.Type type = currentSelection;
        PersistentSingleton<IAPManager>.Instance.PurchaseProduct(PersistentSingleton<ResourcesManager>.Instance.tankRiderDataList[type].ID);
    }

}
