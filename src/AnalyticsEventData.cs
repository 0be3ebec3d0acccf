/*
 * Carries one snapshot of game state, which AnalyticsManager fills in CreateEvent and then passes
 * to each of its senders. SurvivedTime is in seconds; SurvivedTimeMinutes is the same value
 * divided by 60.
 */
using UnityEngine;

/// <summary>
/// This class holds the event data needed for the analytics
/// </summary>
public class AnalyticsEventData
{
    public AnalyticsEventType EventType { get; set; }
    public float SurvivedTime { get; set; }
    public float SurvivedTimeMinutes { get; set; }
    public int IntelCollected { get; set; }
    public int Score { get; set; }
    public int SurvivedDistance { get; set; }
    public EnemyManager.EnemyType KilledBy { get; set; }
    public GameManager.GameMode GameMode { get; set; }
    public bool ReviveUsed { get; set; }
    public bool BoostEnabled { get; set; }
    public int GamesPlayed { get; set; }
    public Level Level { get; set; }
    public int CheckpointIndex { get; set; }
    public int CheckpointsPassed { get; set; }
}
