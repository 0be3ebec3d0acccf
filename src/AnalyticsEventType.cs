/// <summary>
/// Analytics event kinds for game start, game end, first end and checkpoints.
/// </summary>
public enum AnalyticsEventType {
	FirstGameEnd, //level 1.1 completed first time
	GameEnd,
	CheckpointReached,
	GameStart
}
