/*
 * Registers ScoreIndicatorSpawner in the injection container as a singleton, so every injection
 * point shares one instance.
 */
using Adic;
using Adic.Container;
using Belrorel.ZombieDribble.Game.Services;

namespace Belrorel.ZombieDribble.Game.Bindings
{
	/// <summary>
	/// Bindings for services.
	/// </summary>
	[BindingPriority]
	public class ServiceBindings : IBindingsSetup
	{
		public void SetupBindings(IInjectionContainer container)
		{
			container.Bind<ScoreIndicatorSpawner>().ToSingleton();
		}
	}
}
