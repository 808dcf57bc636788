using UnityEngine;
using UnityEngine.UI;
using Adic;
using Belrorel.Framework.Behaviours.Core;
using Belrorel.Framework.Services.Abstractions;
using Belrorel.ZombieDribble.Common.ValueObjects;
using Belrorel.ZombieDribble.Common.Constants;

namespace Belrorel.ZombieDribble.Settings.Behaviours
{
  /// <summary>
  /// Change game configurations related to the sensibility value.
  /// </summary>
  public class SensibilitySetter : BaseBehaviour
  {
    /// <summary>
    /// Game configurations provider.
    /// </summary>
    [Inject, HideInInspector]
    public GameConfiguration configurations;

    /// <summary>
    /// Sensibility slider.
    /// </summary>
    [Tooltip("Sensibility slider.")]
    public Slider slider;

    /// <summary>
    /// Start.
    /// </summary>
    override protected void Start()
    {
      base.Start();
      // The Slider clamps to its min and max range, so a stored value outside it is shown at the
      // nearest bound.
      SetSensility();
    }

    /// <summary>
    /// Update the sensibility configuration value.
    /// </summary>
    /// <param name="value">New sensibility value</param>
    public void UpdateSensbility(float value)
    {
      // No range check here; the accepted range is whatever the slider allows.
      configurations.sensibility = value;
    }

    /// <summary>
    /// SEt the sensibility UI.
    /// </summary>
    protected void SetSensility()
    {
      slider.value = configurations.sensibility;
    }
  }
}
