/*
 * Places checkpoint and finish-line prefabs on the ground as the player advances in story mode.
 * Initialize builds a queue of the level's checkpoints, skipping those already reached, and places
 * the resume checkpoint. Update then spawns queued entries as they come into range, each placed by
 * raycasting onto the ground.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Handles spawning checkpoints and the finish line.
/// </summary>
public class InteractablesManager : Singleton<InteractablesManager>
{
	/// Checkpoints that still need to be spawned
	private List<CheckpointData> checkpointQueue;

	public override void Awake()
	{
		base.Awake();
	}

	private void CreateCheckpointQueue()
	{
		if (checkpointQueue == null)
		{
			// Built only once, so later calls keep the existing queue. ToList makes a copy, so
			// removing entries leaves the level's list intact.
			checkpointQueue = LevelManager.Checkpoints.Skip(PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex).ToList();
		}
	}

	private void Update()
	{
		if (PersistentSingleton<GameManager>.Instance.Mode != GameManager.GameMode.STORY ||
			PersistentSingleton<GameManager>.Instance.state != GameManager.GameState.GAME)
		{
			return;
		}

		// Spawn the checkpoint that lies between 15 and 30 units ahead of the distance traveled
		for (int i = 0; i < checkpointQueue.Count; i++)
		{
			// Only the first entry in the window is handled each frame. For example, at distance
			// 100 a checkpoint at 120 qualifies and one at 135 waits. The last entry becomes the
			// finish line, and a failed spawn stays queued for the next frame.
			if (checkpointQueue[i].Distance >= PlayerData.currentDistance + 15 &&
				checkpointQueue[i].Distance < PlayerData.currentDistance + 30)
			{
				if (SpawnCheckpoint(checkpointQueue[i],
					i == checkpointQueue.Count - 1))
				{
					checkpointQueue.Remove(checkpointQueue[i]);
				}

				break;
			}
		}
	}

	public static void Initialize()
	{
		Singleton<InteractablesManager>.Instance.CreateCheckpointQueue();
		Singleton<InteractablesManager>.Instance.SpawnFirstCheckpoint();
	}

	public void SpawnFirstCheckpoint()
	{
		// On resume, the reached checkpoint is placed at once and dropped from the queue, even if
		// spawning failed.
		if (PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex > 0)
		{
			for (int i = 0; i < checkpointQueue.Count; i++)
			{
				if (checkpointQueue[i].Index == PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex)
				{
					SpawnCheckpoint(checkpointQueue[i], false);
					checkpointQueue.Remove(checkpointQueue[i]);
					break;
				}
			}
		}
	}

	private bool GetPointOnGround(float distance, out Vector2 position, out float angle)
	{
		// Rays start 50 units above the camera and reach 100 down the GROUND layer, so ground is
		// found only within 50 units of the camera's height.
		var origin = new Vector3(distance + PlayerData.startDistance, CameraScript.Instance.transform.position.y + 50f);
		var hit = Physics2D.Raycast(origin, -Vector2.up, 100f, 1 << LayerMask.NameToLayer("GROUND"));

		position = hit.point;
		angle = Utils.AngleBetween(Vector2.up, hit.normal);
		bool onGround = hit.collider;

		// A second ray half a unit further along must also hit, so points at the very edge of the
		// ground are rejected.
		origin = new Vector3(distance + PlayerData.startDistance + 0.5f, CameraScript.Instance.transform.position.y + 50f);
		hit = Physics2D.Raycast(origin, -Vector2.up, 100f, 1 << LayerMask.NameToLayer("GROUND"));

		return onGround && hit.collider;
	}

	private bool SpawnCheckpoint(CheckpointData checkpointData, bool finishLine)
	{
		Vector2 position;
		float angle = 0f;
		bool spawned = false;

		if (GetPointOnGround(checkpointData.Distance - PlayerData.startCheckpointPosition + 2f, out position, out angle))
		{
			Checkpoint go = null;

			// Only regular checkpoints are tilted to the slope. The finish line keeps its prefab
			// rotation.
			if (finishLine)
				go = Instantiate(PersistentSingleton<ResourcesManager>.Instance.FinishLine);
			else
			{
				go = Instantiate(PersistentSingleton<ResourcesManager>.Instance.Checkpoint);
				go.SetAngle(angle);
			}
			go.transform.position = position;
			go.SetData(checkpointData);

			spawned = true;
		}
		else
		{
			Debug.LogError("InteractablesManager: Couldn't spawn an object! The spawn position is probably too far from the camera");
		}

		return spawned;
	}
}
