/*
 * Serializable set of integer bonuses a store item grants (speed, protection, kick, stamina and
 * battery) plus a duration in matches. Stamina and battery each pair their number with an
 * AttributeValue that says whether it is a percentage or a multiplier.
 */
using System;
using Belrorel.ZombieDribble.Common.Constants;
using UnityEngine;

namespace Belrorel.ZombieDribble.Common.ValueObjects
{
  /// <summary>
  /// Attributes of a store item.
  /// </summary>
  [Serializable]
  public class StoreItemAttributes
  {
    [Tooltip("Speed multiplier.")]
    public int speed;

    [Tooltip("Total of damage (zombies eating) the player can resist in a match. Can be positive or negative.")]
    public int protection;

    [Tooltip("Kick force multiplier. Can be positive or negative.")]
    public int kick;

    [Tooltip("Type of the stamina value.")]
    public AttributeValue staminaValue;

    [Tooltip("Stamina value. When a multiplier, can be positive or negative.")]
    public int stamina;

    /// <summary>
    /// Defaults to Percentage, while staminaValue starts at the enum's zero value.
    /// </summary>
    [Tooltip("Type of the battery charge value.")]
    public AttributeValue batteryValue = AttributeValue.Percentage;

    [Tooltip("Battery charge. When a multiplier, can be positive or negative.")]
    public int battery;
    
    [Tooltip("Item duration (matches). If 0, the duration is infinity.")]
    public int duration;
  }
}
