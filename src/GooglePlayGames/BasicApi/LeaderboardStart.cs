/*
 * Where leaderboard entries begin: at the top scores or around the player.
 */
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart : int
    {
        TopScores = 1,
        PlayerCentered = 2,
    }
}
