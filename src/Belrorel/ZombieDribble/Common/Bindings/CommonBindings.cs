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
        public void SetupBindings(IInjectionContainer container)
        {
            var dataService = new DataService();
            // A configuration is saved only after the first play, so the first start gets a new one.
            var configurations = dataService.Load<GameConfiguration>(GameFileName.CONFIGURATIONS) ?? new GameConfiguration();

            container.Bind<IDataService>().To(dataService);
            container.Bind<GameConfiguration>().To(configurations);
            // The session asset is the one the FSMs' session variables hold.
            container.Bind<GameSession>().To(Resources.Load<GameSession>("GameSession"));
            container.Bind<ILocalization>().To(new PlistLocalization("Localization/English"));
            // The stored mute flags are applied here, as the settings screen only shows them.
            container.Bind<IAudioPlayer>().To(new AudioPlayer("Sounds/", configurations.soundMuted, configurations.musicMuted));
            container.Bind<IObjectPool>().To(new ObjectPool());
            // The player signs in when the game starts; scores reach the leaderboards only once signed in.
            var socialService = new SocialService();
            socialService.Authenticate();
            container.Bind<ISocialService>().To(socialService);
        }
    }
}
