/*
 * Shows the player's progress along a level map of checkpoints and roads, then animates it from
 * the previous best distance to the new top distance. Each time the panel is enabled, SetProgress
 * collects the MapCheckpoint and MapRoad children sorted by CheckpointIndex and sets their states
 * from the static PlayerData.startCheckpointIndex and previousBestDistance. AnimateProgress then
 * fills roads up to the top distance stored for LevelManager.CurrentLevel. Both methods share the
 * collected lists, so SetProgress must run before the coroutine reads them, and the
 * SummaryScreen's CanAnimate flag is held false while the coroutine runs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MapPanel : MonoBehaviour
{
    public Level Level;

    private List<MapCheckpoint> mapCheckpoints;
    private List<MapRoad> mapRoads;
    private bool isAnimating;

    #region Unity
    void Awake()
    {
    }
    private void OnEnable()
    {
        isAnimating = true;
        // Snaps the map to the state before the run so the animation starts from there.
        SetProgress(PlayerData.startCheckpointIndex, PlayerData.previousBestDistance);
        StartCoroutine(AnimateProgress());
    }
    #endregion

    #region Private functions
    void SetProgress(int checkpointIndex, int distance)
    {
        // Lists are rebuilt on every call and sorted by CheckpointIndex, so list position i
        // matches checkpoint i when indices run 0, 1, 2 without gaps; AnimateProgress indexes the
        // lists that way.
        mapCheckpoints = new List<MapCheckpoint>(GetComponentsInChildren<MapCheckpoint>().OrderBy(s => s.CheckpointIndex));
        mapRoads = new List<MapRoad>(GetComponentsInChildren<MapRoad>().OrderBy(s => s.CheckpointIndex));

        foreach(var checkpoint in mapCheckpoints)
        {
            // Map markers beyond the level's checkpoint data are left untouched.
            if(checkpoint.CheckpointIndex >= LevelManager.Checkpoints.Count)
                continue;

            checkpoint.checkpointData = LevelManager.Checkpoints[checkpoint.CheckpointIndex];

            if (checkpoint.CheckpointIndex < checkpointIndex)
            {
                checkpoint.SetState(MapCheckpoint.CheckpointState.Unlocked);
            }
            else if (checkpoint.CheckpointIndex == checkpointIndex)
            {
                checkpoint.SetState(MapCheckpoint.CheckpointState.Current);
                CenterScrollRect(checkpoint.CheckpointIndex);
            }
            else
            {
                checkpoint.SetState(MapCheckpoint.CheckpointState.Locked);
            }
        }

        foreach(var road in mapRoads)
        {
            if (road.CheckpointIndex < checkpointIndex)
            {
                road.SetProgress(1.0f);
            }
            else if (road.CheckpointIndex == checkpointIndex)
            {
                // The last checkpoint has no following one, so its road gets no progress here.
                if(road.CheckpointIndex + 1 < LevelManager.Checkpoints.Count) {
                    var start = LevelManager.Checkpoints[road.CheckpointIndex].Distance;
                    var end = LevelManager.Checkpoints[road.CheckpointIndex + 1].Distance;
                    // Fraction of this road covered: with checkpoints at 100 and 300 and a
                    // distance of 150, progress is (150 - 100) / 200 = 0.25.
                    road.SetProgress((distance - start) / (float) (end - start));
                    CenterScrollRect(road.CheckpointIndex);
                }
            }
            else
            {
                road.SetProgress(0);
            }
        }
    }

    IEnumerator AnimateProgress()
    {
        ScreenManager.GetScreen<SummaryScreen>().CanAnimate = false;
        var time = 0.0f;
        var start = (float)PlayerData.previousBestDistance;
        var current = start;
        var end = (float)PersistentSingleton<PlayerData>.Instance.TopDistance[LevelManager.CurrentLevel];

        // No improvement over the previous best means nothing to animate, so CanAnimate is
        // released at once.
        if(start >= end)
        {
            ScreenManager.GetScreen<SummaryScreen>().CanAnimate = true;
            yield break;
        }

        yield return new WaitForSeconds(1.0f);

        // Check if I was at or beyond last checkpoint
        for (var i = PlayerData.startCheckpointIndex; i <= PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex; ++i)
        {
            if(i >= mapRoads.Count || i >= mapCheckpoints.Count)
            {
                Debug.Log("MapPanel: Checkpoint Index out of range or last checkpoint reached");
                SetProgress(mapCheckpoints.Count-1, PersistentSingleton<PlayerData>.Instance.TopDistance[LevelManager.CurrentLevel]);
                break;
            }

            var roadStart = LevelManager.Checkpoints[mapRoads[i].CheckpointIndex].Distance;
            var roadEnd = LevelManager.Checkpoints[mapRoads[i].CheckpointIndex+1].Distance;
            end = Mathf.Clamp(PersistentSingleton<PlayerData>.Instance.TopDistance[LevelManager.CurrentLevel], PersistentSingleton<PlayerData>.Instance.TopDistance[LevelManager.CurrentLevel], roadEnd);

            // Start is clamped into the current road, so roads after the first begin from their
            // own start checkpoint.
            start = Mathf.Clamp(PlayerData.previousBestDistance, LevelManager.Checkpoints[mapRoads[i].CheckpointIndex].Distance, PersistentSingleton<PlayerData>.Instance.TopDistance[LevelManager.CurrentLevel]);
            time = 0.0f;
            // Passed checkpoints are marked unlocked only when the run moved the player past the
            // checkpoint they started from.
            if(PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex >= mapCheckpoints[i].CheckpointIndex && PlayerData.startCheckpointIndex != PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex)
                mapCheckpoints[i].SetState(MapCheckpoint.CheckpointState.Unlocked);

            while (current < end)
            {
                // The lerp duration is the share of the road to cover, so a whole road takes one
                // second: for a road from 100 to 300 animated from 150 to 250 the duration is 100
                // / 200 = 0.5 s. Lerp clamps t at 1, so current reaches end and the loop ends.
                current = Mathf.Lerp(start, end, time / ((end - start) / (float)(roadEnd - roadStart)));
                mapRoads[i].SetProgress((current - roadStart) / (float)(roadEnd - roadStart));

                time += Time.deltaTime;
                CenterScrollRect(i);
                yield return null;
            }


            // The checkpoint the player now stands on becomes Current once its road is filled.
            if(mapCheckpoints[i].CheckpointIndex == PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex)
                mapCheckpoints[i].SetState(MapCheckpoint.CheckpointState.Current);
        }


        isAnimating = false;
        ScreenManager.GetScreen<SummaryScreen>().CanAnimate = true;
    }

    void CenterScrollRect(int index)
    {
    }
    #endregion

    private void Update()
    {
        if(isAnimating)
            return;
    }
}
