using System;
using System.Runtime.InteropServices;

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Source of data considerations for loading from the server.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// Values start at 0, so an unset or default DataSource is ReadCacheOrNetwork, which may
        /// answer from cached data without a server round trip.
        /// </summary>
        ReadCacheOrNetwork,
        /// <summary>
        /// Always goes to the server, so it needs a network connection to return fresh data.
        /// </summary>
        ReadNetworkOnly,
    }

    /// <summary>
    /// The collection of leaderboards.
    /// </summary>
    public enum LeaderboardCollection
    {
        // Maps to NativeLeaderboard::Collection::PUBLIC.
        [MarshalAs(UnmanagedType.U4)] Public = 1,

        // Maps to NativeLeaderboard::Collection::SOCIAL.
        [MarshalAs(UnmanagedType.U4)] Social = 2
    }

    /// <summary>
    /// The start of leaderboard rows returned from creating a leaderboard object.
    /// </summary>
    public enum LeaderboardStart
    {
        // Maps to NativeLeaderboard::Start::TOP_SCORES.
        [MarshalAs(UnmanagedType.U4)] TopScores = 1,

        // Maps to NativeLeaderboard::Start::PLAYER_CENTERED.
        [MarshalAs(UnmanagedType.U4)] PlayerCentered = 2
    }

    /// <summary>
    /// The time span of leaderboard scores.
    /// </summary>
    public enum LeaderboardTimeSpan
    {
        // Maps to NativeLeaderboard::TimeSpan::DAILY.
        [MarshalAs(UnmanagedType.U4)] Daily = 1,

        // Maps to NativeLeaderboard::TimeSpan::WEEKLY.
        [MarshalAs(UnmanagedType.U4)] Weekly = 2,

        // Maps to NativeLeaderboard::TimeSpan::ALL_TIME.
        [MarshalAs(UnmanagedType.U4)] AllTime = 3
    }

    /// <summary>
    /// Delegate of method that received invitations.
    /// </summary>
    /// <param name="invitation">The invitation being received.</param>
    /// <param name="shouldAutoAccept">If <c>true</c> should auto accept.</param>
    public delegate void InvitationReceivedDelegate(
        BasicApi.Multiplayer.Invitation invitation, bool shouldAutoAccept);
}
