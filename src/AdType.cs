/// <summary>
/// Kinds of ad placements: instant, on restart, boost and revive.
/// </summary>
public enum AdType {
	Instant,
	GameRestart,
	Boost,
	Revive
}
