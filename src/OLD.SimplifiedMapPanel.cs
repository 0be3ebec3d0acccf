/*
 * Draws a level's progress map from saved player data. Each enable, or each Refresh call, gathers
 * the child checkpoint markers and road segments. Each marker is marked unlocked, current or
 * locked against the saved checkpoint index. Each road is filled fully, partly by the saved top
 * distance, or not at all.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class SimplifiedMapPanel : MonoBehaviour
{
    private List<MapCheckpoint> mapCheckpoints;
    private List<MapRoad> mapRoads;

	public void Refresh(Level level)
	{
		SetProgress(level, PersistentSingleton<PlayerData>.Instance.CheckpointIndex[level], PersistentSingleton<PlayerData>.Instance.TopDistance[level]);
	}

	private void OnEnable()
    {
		Refresh(LevelManager.CurrentLevel);
    }

	private void SetProgress(Level level, int checkpointIndex, int distance)
    {
        // Children are gathered again on every call and sorted by their own CheckpointIndex, so
        // markers added to the hierarchy are picked up with no extra setup.
        mapCheckpoints = new List<MapCheckpoint>(GetComponentsInChildren<MapCheckpoint>().OrderBy(s => s.CheckpointIndex));
        mapRoads = new List<MapRoad>(GetComponentsInChildren<MapRoad>().OrderBy(s => s.CheckpointIndex));

		List<CheckpointData> checkpoints = PersistentSingleton<GameDataManager>.Instance.Levels[level].Checkpoints;
        foreach (var cp in mapCheckpoints)
        {
            // A marker whose index lies past the level's checkpoint list is skipped and keeps
            // whatever data and state it already had.
            if (cp.CheckpointIndex < checkpoints.Count)
            {
                cp.checkpointData = checkpoints[cp.CheckpointIndex];
                if (cp.CheckpointIndex < checkpointIndex)
                {
                    cp.SetState(MapCheckpoint.CheckpointState.Unlocked);
                }
                else if (cp.CheckpointIndex == checkpointIndex)
                {
                    cp.SetState(MapCheckpoint.CheckpointState.Current);
                }
                else
                {
                    cp.SetState(MapCheckpoint.CheckpointState.Locked);
                }
            }
        }
        foreach (var road in mapRoads)
        {
            if (road.CheckpointIndex < checkpointIndex)
            {
                road.SetProgress(1.0f);
            }
            else if (road.CheckpointIndex == checkpointIndex)
            {
                // The current road runs from its checkpoint to the next one. When the current
                // checkpoint is the last, there is no next, and the road keeps its previous
                // progress.
                if (road.CheckpointIndex + 1 < checkpoints.Count)
                {
                    var beginningDistance = checkpoints[road.CheckpointIndex].Distance;
                    var endingDistance = checkpoints[road.CheckpointIndex + 1].Distance;
                    // This is the fraction of the segment covered. For example, checkpoint
                    // distances 100 and 300 with a top distance of 200 give (200-100)/(300-100) =
                    // 0.5.
                    road.SetProgress((float)(distance - beginningDistance) / (float)(endingDistance - beginningDistance));
                }
            }
            else
            {
                road.SetProgress(0f);
            }
        }
    }
}
