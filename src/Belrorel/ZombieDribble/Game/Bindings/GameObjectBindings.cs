/*
 * Registers two Transform bindings, told apart by name: the main camera as Camera and the
 * Player-tagged object as Player.
 */
using Adic;
using Adic.Container;
using UnityEngine;

namespace Belrorel.ZombieDribble.Game.Bindings
{
	/// <summary>
	/// Bindings for game objects.
	/// </summary>
	[BindingPriority(2)]
	public class GameObjectBindings : IBindingsSetup
	{
		public void SetupBindings(IInjectionContainer container)
		{
			// A main camera must exist when this runs.
			container.Bind<Transform>().To(Camera.main.GetComponent<Transform>()).As("Camera");

			container.Bind<Transform>()
				.ToGameObjectWithTag("Player")
				.As("Player");
		}
	}
}
