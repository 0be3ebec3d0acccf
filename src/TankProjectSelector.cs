/*
 * Tier button that, when selected, asks TankProgressScreen to show the page for its Index, which
 * TankProgressScreen assigns when creating it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TankProjectSelector : MonoBehaviour
{
    public int Index;
    public Text LevelNameLabel;

    public GameObject StatusLockedParent;
    public GameObject StatusResearchingParent;
    public GameObject StatusCompletedParent;

    /*=====================================================================================================*/
    public void Select()
    {
        ScreenManager.GetScreen<TankProgressScreen>().ChangePage(Index);
    }

}
