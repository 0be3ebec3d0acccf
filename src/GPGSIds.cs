/// <summary>
/// Compile-time leaderboard ID strings, one for each named leaderboard.
/// </summary>
public static class GPGSIds {
    public const string leaderboard_tankverpia = "YOUR_LEADERBOARD_ID_1";
	public const string leaderboard_tank_mountain = "YOUR_LEADERBOARD_ID_2";
}
