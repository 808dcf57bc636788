using System;

namespace GooglePlayGames.BasicApi.Multiplayer
{
    /// <summary>
    /// Delegate method to call when a match partially updates.
    /// </summary>
    /// <param name="match">the updated match.</param>
    /// <param name="shouldAutoLaunch">
    /// Whether the game should trigger a new single-player session for a
    /// partially-updated match for participants not in the match. If set, the
    /// current player is the match's automatchingPlayer(). No turn taking is
    /// necessary for such session and any number of actions should be able to complete
    /// before reporting back with takeTurn. The game can also
    /// cancel or leave such a match using the standard cancelMatch or
    /// leaveMatch methods (see below), but rematch requests and chat
    /// messages are not supported in such session.</param>
    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
