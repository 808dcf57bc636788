using Adic;
using Adic.Container;
using Belrorel.Framework.Services;
using Belrorel.Framework.Services.Abstractions;
using Belrorel.ZombieDribble.Common.Constants;
using Belrorel.ZombieDribble.Common.Services.Social;
using Belrorel.ZombieDribble.Common.ValueObjects;
using UnityEngine;

namespace Belrorel.ZombieDribble.Common.Bindings
{
    /// <summary>
    /// Bindings shared by every scene: the saved configuration, the game session and the services.
    /// </summary>
    [BindingPriority(3)]
    public class CommonBindings : IBindingsSetup
    {
        // Loaded once a run: every scene binds the same configuration, so what one scene's settings change counts in
        // the next scenes and is saved by their next save.
        private static GameConfiguration configurations;

        [RuntimeInitializeOnLoadMethod]
        private static void OnRunStart()
        {
            configurations = null;
        }

        public void SetupBindings(IInjectionContainer container)
        {
            var dataService = new DataService();
            var socialService = new SocialService();
            if (configurations == null)
            {
                // A configuration is saved only after the first play, so the first start gets a new one.
                configurations = dataService.Load<GameConfiguration>(GameFileName.CONFIGURATIONS) ?? new GameConfiguration();
                // The player signs in once a run, when the game starts; scores reach the leaderboards only once
                // signed in.
                socialService.Authenticate();
            }

            container.Bind<IDataService>().To(dataService);
            container.Bind<GameConfiguration>().To(configurations);
            // The session asset is the one the FSMs' session variables hold.
            container.Bind<GameSession>().To(Resources.Load<GameSession>("GameSession"));
            container.Bind<ILocalization>().To(new PlistLocalization("Localization/English"));
            // The stored mute flags are applied here, as the settings screen only shows them.
            container.Bind<IAudioPlayer>().To(new AudioPlayer("Sounds/", configurations.soundMuted, configurations.musicMuted));
            container.Bind<IObjectPool>().To(new ObjectPool());
            container.Bind<ISocialService>().To(socialService);
        }
    }
}
