namespace Belrorel.ZombieDribble.Common.Services.Achievements
{
    /// <summary>
    /// Information of an achievement.
    /// </summary>
    public class AchievementInfo
    {
    }
}
