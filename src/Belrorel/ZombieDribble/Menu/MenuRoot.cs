/*
 * Context root for the menu: after the base setup, it adds an injection container built on the
 * inherited reflection cache, registers the Unity binding extension on it and loads the bindings
 * found in the common bindings namespace.
 */
using UnityEngine;
using Belrorel.Framework.Behaviours.Core;
using Adic;
using Belrorel.Framework.Services.Abstractions;
using Belrorel.Framework.Services;
using Belrorel.Framework.Behaviours;
using Belrorel.ZombieDribble.Common.ValueObjects;
using Belrorel.ZombieDribble.Settings.Behaviours;

namespace Belrorel.ZombieDribble.Menu
{
  /// <summary>
  /// Menu context root.
  /// </summary>
  [AddComponentMenu("Menu/Context Root/Menu Root")]
  public class MenuRoot : BaseContextRoot
  {
    override public void SetupContainers()
    {
      base.SetupContainers();

      this
        .AddContainer(new InjectionContainer(reflectionCache))
        .RegisterExtension<UnityBindingContainerExtension>()
        .SetupBindings("Belrorel.ZombieDribble.Common.Bindings");
    }
  }
}
