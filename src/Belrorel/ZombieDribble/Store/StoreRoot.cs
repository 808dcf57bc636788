/*
 * Context root for the store: the base setup runs first, then a container using the inherited
 * reflection cache is added, given the Unity binding extension and filled from the common bindings
 * namespace.
 */
using UnityEngine;
using Belrorel.Framework.Behaviours.Core;
using Adic;
using Belrorel.Framework.Services.Abstractions;
using Belrorel.Framework.Services;
using Belrorel.Framework.Behaviours;
using Belrorel.ZombieDribble.Common.ValueObjects;
using Belrorel.ZombieDribble.Settings.Behaviours;

namespace Belrorel.ZombieDribble.Store
{
  /// <summary>
  /// Store context root.
  /// </summary>
  [AddComponentMenu("Menu/Context Root/Store Root")]
  public class StoreRoot : BaseContextRoot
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
