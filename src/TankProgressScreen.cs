/*
 * Drives the tank research screen: one selector button per tank tier and two TankProgressPage
 * instances that take turns showing the chosen tier. Awake gives the card prefab to the page and
 * clones it, Start builds the selectors from PlayerData.TankTierList, and each Show refreshes
 * their status icons and redraws the current page. Every page change, from NextPage, PreviousPage
 * or a TankProjectSelector, goes through ChangePage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TankProgressScreen : UIScreen
{
    public ProjectCard ProjectCardPrefab;
    public TankProjectSelector TankProjectSelector;
    public Transform ResearchLevelsParent;

    /// <summary>
    /// Tier shown; starts at 0 and is kept between showings.
    /// </summary>
    int currentPage;
    /// <summary>
    /// Highest tier index, set in Start from the tier count.
    /// </summary>
    int maxPage;
    public TankProgressPage tankProgressPage;
    TankProgressPage[] pages;
    /// <summary>
    /// Index into pages of the instance the next ChangePage fills and shows; alternates between 0
    /// and 1.
    /// </summary>
    int pageIterator;

    List<TankProjectSelector> tankProjectSelectors;

    /*=====================================================================================================*/
    public void Awake()
    {
        Debug.Log("!$! TankProgressScreen Awake  ========================================================== ");
        ScreenType = Type.SubScreen;
        // Set before cloning so the copy carries the same prefab reference.
        tankProgressPage.ProjectCardPrefab = ProjectCardPrefab;
        pages = new TankProgressPage[2] {
            tankProgressPage, Instantiate(tankProgressPage, tankProgressPage.transform.parent)
        };


        // Logs each child transform's name; nothing else uses the array.
        Transform[] components = GetComponentsInChildren<Transform>();
        foreach (Transform comp in components)
            Debug.Log("!$! TankProgressScreen Awake  tf========= " + comp.name);
        Debug.Log("!$! end TankProgressScreen Awake  ========================================================== ");
    }

    /*=====================================================================================================*/
    public void Start()
    {
        Debug.Log("!$! TankProgressScreen Start =======================");
        maxPage = PersistentSingleton<PlayerData>.Instance.TankTierList.Count - 1;

        // Switches
        tankProjectSelectors = new List<TankProjectSelector> { };
        for (int i = 0; i <= maxPage; i++)
        {
            TankProjectSelector tankProjectSelector = Instantiate(TankProjectSelector, ResearchLevelsParent);
            tankProjectSelector.Index = i;
            // Labels are one-based: tier 0 gets the prefix followed by 1.
            tankProjectSelector.LevelNameLabel.text = "级别 " + (i + 1);
            tankProjectSelectors.Add(tankProjectSelector);
        }

        // The template object is hidden after cloning, so only the generated copies stay visible.
        TankProjectSelector.gameObject.SetActive(false);

        RefreshSelectors();
    }

    /*=====================================================================================================*/
    private void RefreshSelectors()
    {
        if (tankProjectSelectors != null)
        {
            TankTierStatus tierStatus;
            for (int i = 0; i < tankProjectSelectors.Count; i++)
            {
                // List position equals tier index; the parent matching the tier's status is turned
                // on and the other two off.
                tierStatus = PersistentSingleton<PlayerData>.Instance.TankTierList[i].Status;
                tankProjectSelectors[i].StatusCompletedParent.SetActive(tierStatus == TankTierStatus.Completed);
                tankProjectSelectors[i].StatusResearchingParent.SetActive(tierStatus == TankTierStatus.InProgress);
                tankProjectSelectors[i].StatusLockedParent.SetActive(tierStatus == TankTierStatus.Locked);
            }
        }
    }
    /*=====================================================================================================*/
    /// <summary>
    /// Show needs to be overridden so we can initialize every time the window shows up
    /// </summary>
    public override void Show()
    {
        Debug.Log("!$! TankProgressScreen Show ============================================");
        base.Show();
        RefreshSelectors();
        ChangePage(currentPage);
    }

    /*=====================================================================================================*/
    public void ChangePage(int pageIndex)
    {
        Debug.Log("!$! TankProgressScreen ChangePage pageIndex=====================" + pageIndex);
        // The requested index goes through Wrap with bounds 0 and maxPage, so NextPage and
        // PreviousPage may pass values one past either end.
        currentPage = pageIndex.Wrap(0, maxPage);

        // Fill and show one instance, flip the iterator, then hide the other, so consecutive calls
        // alternate between the two pages.
        pages[pageIterator].ShowPage(currentPage);
        pages[pageIterator].Show();
        pageIterator = (pageIterator + 1).Wrap(0, 1);
        pages[pageIterator].Hide();
    }
    /*=====================================================================================================*/
    public void NextPage()
    {
        ChangePage(currentPage + 1);
    }
    /*=====================================================================================================*/
    public void PreviousPage()
    {
        ChangePage(currentPage - 1);
    }
    /*=====================================================================================================*/
}
