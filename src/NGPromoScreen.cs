/*
 * Shows one promotional content prefab each time the screen opens, cycling through the list across
 * shows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class NGPromoScreen : UIScreen
{
    [Header("Content Settings")]
    [SerializeField] Transform contentParent;
    [SerializeField] List<GameObject> contentPrefabs;

    private GameObject currentContent;
    /// <summary>
    /// Static, so the rotation position survives between shows and is shared by every instance; -1
    /// means no promo has been shown yet.
    /// </summary>
    private static int promoIndex = -1;

    public override void Show()
    {
        base.Show();

        if (promoIndex == -1)
        {
            // Unity's integer Random.Range excludes the max, so the first promo is any index from
            // 0 to Count-1.
            promoIndex = Random.Range(0, contentPrefabs.Count);
        }
        else
        {
            promoIndex = Utils.Wrap(promoIndex + 1, 0, contentPrefabs.Count-1);
        }

        if(currentContent)
            Destroy(currentContent);
        currentContent = Instantiate(contentPrefabs[promoIndex], contentParent);

        if(ScreenManager.GetScreen<BoostModeScreen>().IsVisible || ScreenManager.GetScreen<ContinueScreen>().IsVisible)
        {
            ScreenManager.GetScreen<BoostModeScreen>().Hide();
            ScreenManager.GetScreen<ContinueScreen>().Hide();
        }
    }
}
