/*
 * Outcome handed to the reward-video ad callback: watched, skipped or failed.
 */
namespace Belrorel.ZombieDribble.Common.Constants {
    public enum AdResult {
        Finished,
        Skipped,
        Failed    
    }
}
