/*
 * Context root that runs the base setup and then adds an injection container built on the
 * inherited reflection cache, filled from the common bindings namespace. Unlike the menu and store
 * roots, it does not register the Unity binding extension.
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
  /// Initialize context root.
  /// </summary>
  [AddComponentMenu("Init/Context Root/Store Root")]
  public class InitRoot : BaseContextRoot
  {
    override public void SetupContainers()
    {
      base.SetupContainers();

      this
        .AddContainer(new InjectionContainer(reflectionCache))
        .SetupBindings("Belrorel.ZombieDribble.Common.Bindings");
    }
  }
}
