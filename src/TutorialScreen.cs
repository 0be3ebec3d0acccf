/*
 * Tutorial screen whose play button starts a story-mode game through GameManager.
 */
using UnityEngine;
using UnityEngine.UI;



public class TutorialScreen : UIScreen
{
    /*=====================================================================================================*/
    public void OnButton_Play()
    {
        PersistentSingleton<GameManager>.Instance.StartGame(GameManager.GameMode.STORY);
    }

}
