/*
 * Shows the enemy encyclopedia: Start creates one grid icon per enemy type in EnemyManager, with a
 * preview sprite only for types the player has seen, and a frame later selects the TANK entry.
 * Selecting an entry hides the info page in use and fills the other of two pages with the enemy's
 * data, or with the unknown sprite if unseen, then shows it. TankpediaIcon buttons send their
 * clicks back to SelectEntry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class TankpediaScreen : UIScreen
{
    // Private
    private GridLayoutGroup gridLayout;

    // Public
    public TankpediaIcon TankpediaIconPrefab;
    public Sprite UnknownSprite;
    public InfoPage[] InfoPages;

    // Private
    private int pageIterator = 0;
    /// <summary>
    /// Needed because currentSelection starts at the enum's default value, which could equal the
    /// first type requested.
    /// </summary>
    private bool isSomethingSelected = false;
    private EnemyManager.EnemyType currentSelection;

    /*=====================================================================================================*/
    private void Awake()
    {
        ScreenType = Type.SubScreen;
    }
    /*=====================================================================================================*/
    private void Start()
    {
        gridLayout = transform.GetComponentInChildren<GridLayoutGroup>();
        GenerateCards();
    }
    /*=====================================================================================================*/
    void GenerateCards()
    {
        foreach (EnemyManager.EnemyType eType in Singleton<EnemyManager>.Instance.enemyDataDict.Keys)
        {
            TankpediaIcon icon = Instantiate(
                TankpediaIconPrefab,
                Vector3.zero,
                Quaternion.Euler(0f, 0f, 0f),
                gridLayout.transform
            );
            icon.EnemyType = eType;
            // Unseen enemies keep the prefab's sprite; seen ones load a preview from Resources by
            // the enemy's IndexNumber.
            if (PlayerData.SeenEnemyTypes[eType] > 0)
            {
                icon.icon.sprite = Resources.Load<Sprite>("Textures/EnemyPreviews/ico_preview_enemy_" + Singleton<EnemyManager>.Instance.enemyDataDict[eType].IndexNumber);
            }
        }

        StartCoroutine(SelectFirst());
    }
    /*=====================================================================================================*/
    IEnumerator SelectFirst()
    {
        // Waits one frame before the first selection.
        yield return null;
        SelectEntry(EnemyManager.EnemyType.TANK);
    }
    /*=====================================================================================================*/
    public void SelectEntry(EnemyManager.EnemyType enemyType)
    {
        Debug.Log("!$! TankpediaScreen SelectEntry ============================================================================== ");

        // Reselecting the current entry does nothing; otherwise pages alternate, so InfoPages
        // needs at least two entries.
        if (currentSelection != enemyType || !isSomethingSelected)
        {
            InfoPages[pageIterator].Hide();
            pageIterator = (pageIterator + 1) % 2;

            if (PlayerData.SeenEnemyTypes[enemyType] > 0)
            {
                InfoPages[pageIterator].SetPage(Singleton<EnemyManager>.Instance.enemyDataDict[enemyType], Resources.Load<Sprite>("Textures/EnemyPreviews/ico_enemy_" + Singleton<EnemyManager>.Instance.enemyDataDict[enemyType].IndexNumber));
            }
            else
            {
                InfoPages[pageIterator].SetUnknown(UnknownSprite);
            }
            InfoPages[pageIterator].Show();
            currentSelection = enemyType;
            isSomethingSelected = true;
        }
    }
    /*=====================================================================================================*/
}

public class TankpediaIcon : MonoBehaviour
{
    // Public
    public EnemyManager.EnemyType EnemyType;
    public Image icon;

    /*=====================================================================================================*/
    public void OnButton_Icon()
    {
        ScreenManager.GetScreen<TankpediaScreen>().SelectEntry(EnemyType);
    }
    /*=====================================================================================================*/
}
