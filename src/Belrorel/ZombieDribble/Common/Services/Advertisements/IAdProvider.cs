/*
 * Reward-video ad contract whose ShowRewardVideoAd reports Finished, Skipped or Failed through an
 * AdResult callback rather than a return value.
 */
using System;
using Belrorel.ZombieDribble.Common.Constants;

namespace Belrorel.ZombieDribble.Common.Services.Advertisements {
    public interface IAdProvider {
        void Init ();
        void Cache ();
        bool CanDisplayAd ();
        void ShowRewardVideoAd (Action<AdResult> callback);
    }
}
