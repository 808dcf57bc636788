/*
 * Builds the game scene's dependency injection context: after the base setup, it adds one Adic
 * container and fills it from the common and game binding namespaces.
 */
using UnityEngine;
using Adic;
using Belrorel.Framework.Behaviours.Core;

namespace Belrorel.ZombieDribble.Game
{
	[AddComponentMenu("Game/Context Root/Game Root")]
	public class GameRoot : BaseContextRoot
	{
		public GameRoot()
		{
		}
		public override void SetupContainers()
		{
			// Runs first so that base.reflectionCache is ready for the new container to share.
			base.SetupContainers();
		
			this
				.AddContainer(new InjectionContainer(base.reflectionCache))
				.RegisterExtension<UnityBindingContainerExtension>()
				.SetupBindings("Belrorel.ZombieDribble.Common.Bindings")
				.SetupBindings("Belrorel.ZombieDribble.Game.Bindings");
		}		
	}
}
