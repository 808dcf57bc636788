/*
 * Passes the game's sign-in, score, achievement and UI requests straight to UnityEngine.Social's
 * active platform, adding only optional result callbacks. Each overload without a callback
 * forwards to the one with a callback and gives it null, and Notify drops the platform's success
 * flag when no callback was given. Achievement progress is reported as a percentage, so unlocking
 * sends 100 and incrementing turns steps into a share of the total.
 */
using System;
using UnityEngine;

namespace Belrorel.ZombieDribble.Common.Services.Social
{
    /// <summary>
    /// Social service over the platform of UnityEngine.Social.
    /// </summary>
    public class SocialService : ISocialService
    {
        public bool isAuthenticated
        {
            // Read from the platform on each access rather than stored, so it reflects a sign-in
            // that finished after construction.
            get { return UnityEngine.Social.localUser.authenticated; }
        }

        public void Authenticate()
        {
            Authenticate(null);
        }

        public void Authenticate(Action<bool> callback)
        {
            UnityEngine.Social.localUser.Authenticate(success => Notify(callback, success));
        }

        public void ReportScore(long score, string leaderboardID)
        {
            ReportScore(score, leaderboardID, null);
        }

        public void ReportScore(long score, string leaderboardID, Action<bool> callback)
        {
            UnityEngine.Social.ReportScore(score, leaderboardID, success => Notify(callback, success));
        }

        public void UnlockAchievement(string achievementID)
        {
            UnlockAchievement(achievementID, null);
        }

        public void UnlockAchievement(string achievementID, Action<bool> callback)
        {
            // Progress is a percentage, so 100 marks the achievement as fully done.
            UnityEngine.Social.ReportProgress(achievementID, 100.0, success => Notify(callback, success));
        }

        public void IncrementAchievement(string achievementID, float increment, float currentSteps, float totalSteps)
        {
            IncrementAchievement(achievementID, increment, currentSteps, totalSteps, null);
        }

        /// <summary>
        /// Reports the progress that the increment brings: 5 more of 50 steps after 5 is 20%.
        /// </summary>
        public void IncrementAchievement(string achievementID, float increment, float currentSteps, float totalSteps, Action<bool> callback)
        {
            // The sum is the step count after this increment, and the clamp caps overshoot: 48
            // plus 5 of 50 gives 1.06, clamped to 1, so 100 is reported.
            double progress = Mathf.Clamp01((currentSteps + increment) / totalSteps) * 100.0;
            UnityEngine.Social.ReportProgress(achievementID, progress, success => Notify(callback, success));
        }

        public void ShowLeaderboardUI()
        {
            UnityEngine.Social.ShowLeaderboardUI();
        }

        public void ShowAchievementsUI()
        {
            UnityEngine.Social.ShowAchievementsUI();
        }

        private static void Notify(Action<bool> callback, bool success)
        {
            if (callback != null)
            {
                callback(success);
            }
        }
    }
}
