/*
 * Data record for one level: display text, difficulty, leaderboard ids, endless-mode spawn limits
 * and checkpoints. GetLeaderboardsID returns the stored id.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelData {
    public Level LevelType;
    public bool Playable;
    public string Name;
    public string Description;
    public string Difficulty;
    public string LeaderboardsID;
    public string LeaderboardsGCID;
    public float EndlessMaxSpawnRate;
    public float EndlessMaxSRDistance;
    public List<CheckpointData> Checkpoints;

    public string GetLeaderboardsID() {
        return LeaderboardsID;
    }
}
