/*
 * Contract for sign-in, score reporting, achievement unlocks and the leaderboard and achievement
 * screens; each sign-in, report, unlock and increment call has one overload without a result and
 * one taking an Action<bool> callback.
 */
using System;

namespace Belrorel.ZombieDribble.Common.Services.Social {
    public interface ISocialService {
        bool isAuthenticated { get; }

        void Authenticate ();
        void Authenticate (Action<bool> callback);
        void ReportScore (long score, string leaderboardID);
        void ReportScore (long score, string leaderboardID, Action<bool> callback);
        void UnlockAchievement (string achievementID);
        void UnlockAchievement (string achievementID, Action<bool> callback);
        /// <summary>
        /// Besides the increment, it takes the current and total step counts, so an implementation
        /// has both the change and the overall progress.
        /// </summary>
        void IncrementAchievement (string achievementID, float increment, float currentSteps, float totalSteps);
        void IncrementAchievement (string achievementID, float increment, float currentSteps, float totalSteps, Action<bool> callback);
        void ShowLeaderboardUI ();
        void ShowAchievementsUI ();
    }
}
