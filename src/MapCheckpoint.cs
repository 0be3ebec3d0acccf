/*
 * Shows one map checkpoint as locked, unlocked or current by toggling three child objects, and
 * plays a pass effect when a checkpoint becomes unlocked.
 */
using UnityEngine;

public class MapCheckpoint : MonoBehaviour
{
    public bool Unlocked;
    private bool initialized;
    private bool isCurrent;
    public CheckpointData checkpointData;
    public int CheckpointIndex;

    public GameObject LockedStateParent;
    public GameObject UnlockedStateParent;
    public GameObject CurrentStateParent;

    private GameObject fxObject;

    public void SetState(CheckpointState checkpointState)
    {
        bool unlocked = Unlocked;
        Unlocked = checkpointState == CheckpointState.Unlocked || checkpointState == CheckpointState.Current;
        // The effect plays only on a locked-to-unlocked change after the first SetState; the first
        // call just sets the look, so a checkpoint already unlocked on load plays nothing.
        if (Unlocked && !unlocked && initialized)
        {
            fxObject = Instantiate<GameObject>(PersistentSingleton<EffectsManager>.Instance.CheckpointPassSummaryFx, transform);
            fxObject.transform.localPosition = Vector3.zero;
        }
        isCurrent = checkpointState == CheckpointState.Current;
        LockedStateParent.SetActive(!Unlocked);
        // Current counts as unlocked but shows only its own object.
        UnlockedStateParent.SetActive(Unlocked && !isCurrent);
        CurrentStateParent.SetActive(isCurrent);
        initialized = true;
    }

    public enum CheckpointState
    {
        Locked = 0,
        Unlocked = 1,
        Current = 2
    }
}
