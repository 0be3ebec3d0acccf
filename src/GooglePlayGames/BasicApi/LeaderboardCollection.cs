/*
 * Leaderboard scope values: Public is 1 and Social is 2.
 */
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardCollection : int
    {
        Public = 1,
        Social = 2,
    }
}
