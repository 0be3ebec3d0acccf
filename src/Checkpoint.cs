/*
 * Drives a level checkpoint built on Interactable. When the player's trigger reaches it, Touch
 * swaps the default visuals for the touched ones and saves the checkpoint index in GameManager. It
 * then either finishes the game (finish line) or pays the intel reward with an effect, a jingle
 * and a popup. SetData must run before Touch, because the index and reward come from data.
 * FakeTouch shows the reached look without saving anything and sets fakeTouched, so a later real
 * Touch does not repeat the finish-line shake and text.
 */
using System.Collections;
using UnityEngine;
using JetBrains.Annotations;
using System;

/// <summary>
/// This class controls the behaviour of te check point. When the player touches the check point, it triggers 
/// the required objects an events
/// 
/// Also TUTORIAL level has fake checkpoints, for FTUE, These scripts are also handling that.
/// 
/// </summary>

[UsedImplicitly]
public class Checkpoint : Interactable
{
    /// <summary>
    /// Shown while untouched. TouchedStateObject is its counterpart, and each method toggles the
    /// two as a pair.
    /// </summary>
    public GameObject DefaultStateObject;
    public GameObject TouchedStateObject;
    public TextMesh DefaultDistanceTextMesh;
    public TextMesh TouchedDistanceTextMesh;
    /// <summary>
    /// Parent transform for the spawned checkpoint effect.
    /// </summary>
    public Transform FxSource;
    public bool IsFinishLine;

    private const string AREA_COMPLETED_TEXT_ID = "{lbl_ingame_area_completed}";
    private const string CHECKPOINT_REACHED_TEXT_ID = "{lbl_ingame_checkpoint_reached}";

    private CheckpointData data;

    private string areaCompletedText;
    private string checkpointReachedText;

    /// <summary>
    /// Set only by FakeTouch; read by Touch to skip a second round of finish-line feedback.
    /// </summary>
    private bool fakeTouched;

    private void Awake()
    {
        Debug.Log("!! CheckPoint Awake  =======");
        // Syncs the visuals with Touched as set in the inspector; SetData may change it later.
        DefaultStateObject.SetActive(!Touched);
        TouchedStateObject.SetActive(Touched);
        try
        {
           // The flag text is looked up by path. If the path is missing, nothing changes, and any
           // exception is logged instead of stopping Awake.
           if ( transform.Find("always_visible/checkpoint_pole/checkpoint_flag_connector/checkpoint_flag/checkpoint_flag_score") != null)
            {
                transform.Find("always_visible/checkpoint_pole/checkpoint_flag_connector/checkpoint_flag/checkpoint_flag_score").transform.localRotation = Quaternion.identity;
                transform.Find("always_visible/checkpoint_pole/checkpoint_flag_connector/checkpoint_flag/checkpoint_flag_score").GetComponent<TextMesh>().text = "关\n卡";
            }
        }
        catch (Exception ex)
        {
            Debug.Log("!!  CheckPoint Awake  报错了  信息：" + ex);
        }

    }

    private void Start()
    {
        // Localised texts are fetched once here and reused by every touch.
        areaCompletedText = SheetManager.ReplaceText(AREA_COMPLETED_TEXT_ID, "locsheet");
        checkpointReachedText = SheetManager.ReplaceText(CHECKPOINT_REACHED_TEXT_ID, "locsheet");   

    }

    /// <summary>
    /// When the player reaches a checkpoint it triggers all the required objects and
    /// effects
    /// </summary>
    public override void Touch()
    {
        Debug.Log("!$! 0032949234234-------");
        // base.Touch sets Touched, so rewards and effects run only once; later touches only reach
        // the HUD check below.
        if (!Touched)
        {
            Debug.Log("!! 34293940134 ---------");
            DefaultStateObject.SetActive(false);
            TouchedStateObject.SetActive(true);

            if (IsFinishLine && !fakeTouched)
            {
                Debug.Log("!! 555555555 ---------");

                    CameraScript.Shake(0.003f, 0.2f);
                    ScreenManager.GetScreen<BackgroundPopupScreen>().ShowText(areaCompletedText);
            }

            // The index is saved before FinishGame or the reward, for finish lines and normal
            // checkpoints alike.
            PersistentSingleton<GameManager>.Instance.SetCheckpoint(data.Index);

            if (IsFinishLine)
            {
                Debug.Log("!! 6666666666 ---------");
                PersistentSingleton<GameManager>.Instance.FinishGame();
            }
            else
            {
                Debug.Log("!! 777777 ---------");

                PersistentSingleton<PlayerData>.Instance.AddIntel(data.IntelReward, transform.position);
                Instantiate(PersistentSingleton<EffectsManager>.Instance.CheckpointActivateFx, FxSource);
                AudioManager.PlayJingle("checkpoint_reached");
                Debug.Log("!$! 482939432432  ====" + checkpointReachedText);
                ScreenManager.GetScreen<BackgroundPopupScreen>().ShowText(checkpointReachedText);
            }
            Debug.Log("!! 8888888 ---------");
            base.Touch();
        }
        // Runs on every touch, even repeated ones, so the HUD comes back if it was hidden.
        if (!ScreenManager.GetScreen<HUDScreen>().IsVisible)
        {
            ScreenManager.ShowScreen<HUDScreen>();
        }
        Debug.Log("!! 9999999 ---------");
    }

    /// <summary>
    /// For fake checkpoints - Since the checkpoints doesn't have colliders, player can't interact with them
    /// so, The RailCameraScript triggers the person distance travelled     
    /// </summary>

    public void FakeTouch()
    {
        if (!fakeTouched)
        {
            DefaultStateObject.SetActive(false);
            TouchedStateObject.SetActive(true);

            if (IsFinishLine)
            {
                CameraScript.Shake(0.002f, 0.3f);
                ScreenManager.GetScreen<BackgroundPopupScreen>().ShowText(areaCompletedText);
            }

            fakeTouched = true;
        }
    }

    /// <summary>
    /// Spawn and ficticial reward 
    /// </summary>
    /// <returns></returns>
    private IEnumerator SpawnIntel()
    {
        int i = 0;
        while (i < 10)
        {
            (Instantiate(PersistentSingleton<ResourcesManager>.Instance.IntelParticle)).transform.position = transform.position + new Vector3(UnityEngine.Random.Range(-2, 2), UnityEngine.Random.Range(0, 4));
            yield return new WaitForSeconds(0.025f);
            i++;
        }
    }


    /// <summary>
    /// Set the angle of the checkpoint
    /// </summary>

    public void SetAngle(float angle)
    {

        // Only direct children rotate, and they rotate to an absolute Z angle: for example, 15
        // sets each child to 15 degrees whatever its previous rotation. The root is left
        // unrotated.
        foreach (Transform child in transform)
        {
            child.rotation = Quaternion.Euler(0, 0, angle);
        }
    }

    public void SetData(CheckpointData data)
    {
        this.data = data;

        // A checkpoint matching the saved index starts touched, so resuming there shows it as
        // reached and its reward is not paid again.
        if (data.Index == PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex)
        {
            Touched = true;
            DefaultStateObject.SetActive(!Touched);
            TouchedStateObject.SetActive(Touched);
        }
    }
}
