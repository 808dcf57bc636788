/*
 * Leaderboard IDs for high scores, dribbles and freestyles, in the string form that ReportScore
 * takes as leaderboardID.
 */
namespace Belrorel.ZombieDribble.Common.Constants {
    public static class LeaderboardID {
        public const string HIGHSCORES = "YOUR_HIGHSCORES_LEADERBOARD_ID";
        public const string DRIBBLES = "YOUR_DRIBBLES_LEADERBOARD_ID";
        public const string FREESTYLES = "YOUR_FREESTYLES_LEADERBOARD_ID";
    }
}
