/*
 * Supplies all achievement metadata as a single read-only array property.
 */
namespace Belrorel.ZombieDribble.Common.Services.Achievements {
    public interface IAchievementInfoRepository {
        AchievementInfo[] achievementsInfo { get; }
    }
}
