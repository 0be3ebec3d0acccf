/*
 * Leaderboard period: daily, weekly or all time, numbered from one.
 */
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardTimeSpan : int
    {
        Daily = 1,
        Weekly = 2,
        AllTime = 3,
    }
}
