/*
 * Revive prompt that nearly freezes game time, locks input, slows the music and counts down in
 * real time. Reviving restores the player and resumes after a delay. Cancelling or letting the
 * countdown run out kills the player and restores normal time. When a next checkpoint exists, the
 * info text shows how far away it is.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class ContinueScreen : UIScreen
{
    public UnityEngine.UI.Text Countdown;
    public float countdownDuration = 10f;
    public NGTextReplacer ReviveInfoText;

    private float timer;
    private float timerStart;

    private bool reviveTriggered;

    /// <summary>
    /// Each call shows the whole seconds left, waits one real second, decrements and recurses. With
    /// a timer of 10 it shows 10 down to 0, then cancels unless revive was pressed.
    /// </summary>
    IEnumerator UpdateTimer()
    {
        Countdown.text = Mathf.FloorToInt(timer).ToString();

        // A realtime wait is needed because timeScale is 0.01 here. A scaled wait would take a
        // hundred times longer.
        yield return new WaitForSecondsRealtime(1f);
        
        if (--timer >= 0)
            yield return UpdateTimer();
        else
        {
            // When the timer hits 0 and hasn't clicked anything.
            if (!reviveTriggered)
            {
                // Time over, auto fail.
                OnButton_Cancel();
            }
        }
    }

    public override void Show()
    {
        // Example: at checkpoint index 2 of 4, index 3 exists, and its Distance minus the current
        // distance is shown with no decimals. On the last checkpoint the text is hidden.
        if (PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex + 1 < LevelManager.Checkpoints.Count)
        {
            int nextCheckpointDistance = LevelManager.Checkpoints[PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex + 1].Distance;
            ReviveInfoText.SetInsertValues(new string[] { (nextCheckpointDistance - PlayerData.currentFloatDistance).ToString("0") });
            ReviveInfoText.gameObject.SetActive(true);
        }
        else
        {
            ReviveInfoText.gameObject.SetActive(false);
        }

        timer = countdownDuration;
        reviveTriggered = false;
        timerStart = Time.realtimeSinceStartup;

        Time.timeScale = 0.01f;
        
        base.Show();
        StartCoroutine(UpdateTimer());

        PersistentSingleton<GameManager>.Instance.Player.ResetInput();
        TankInputManager.InstanceTIM.ResetInput();
        InputManager.Lock();

        AudioManager.PlaySound("ui_pause", false);
        AudioManager.MusicSlowDown(3f);
    }

    public override void Back()
    {
        OnButton_Cancel();
        base.Back();
    }

    public void OnButton_Revive()
    {
        Debug.Log("!$! ContinueScreen OnButton_Revive ===================================");
        // This is needed because our ads provider plugin will mess with Time.timeScale and cause the popup to show up again ~1s after the ad is closed.
        Time.timeScale = 0f;
        reviveTriggered = true;

        Revive();

        // Revive does not hide this screen itself, so Hide follows it.
        Hide();

        AudioManager.StopAllJingles();
    }

    private void OnResultRecieved(ShowResult result, AdType adType, PlacementState state)
    {
        if (result == ShowResult.Finished)
        {
            Revive();
        }
        else
        {
            ScreenManager.GetScreen<ProcessingScreen>().ShowError();
            OnButton_Cancel();
        }
    }

    private void Revive()
    {
        ScreenManager.GetScreen<ProcessingScreen>().Kill();

        PersistentSingleton<GameManager>.Instance.Player.Revive();

        PersistentSingleton<GameManager>.Instance.DelayedResume(1.5f);

        AudioManager.StopAllJingles();
        AudioManager.MusicSpeedUpToNormal(1f);
    }

    public void OnButton_Cancel()
    {
        // Needed because we hide the ad's close button it goes unnoticed by the user.
        Time.timeScale = 1f;
        InputManager.Unlock();

        // Player may be null here. In that case only time, input, the screen and the music are
        // restored.
        if (PersistentSingleton<GameManager>.Instance.Player != null)
        {
            PersistentSingleton<GameManager>.Instance.Player.Kill();
        }

        Hide();

        AudioManager.MusicSpeedUpToNormal(1f);
    }
}
