/*
 * PlayMaker action that, on entering its state, copies the injected configuration's speed,
 * protection, stamina, kick and coin values into whichever Text fields are assigned, then finishes
 * at once. Reset clears every field, so any field left unassigned is skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using Adic;
using Belrorel.Framework.Behaviours.Core;
using Belrorel.Framework.FSM;
using Belrorel.ZombieDribble.Common.ValueObjects;

namespace HutongGames.PlayMaker.Actions
{
  /// <summary>
  /// Displays player attributes.
  /// </summary>
  [ActionCategory("UI"), Tooltip("Displays player attributes.")]
  public class DisplayPlayerAttributes : InjectedFsmStateAction
  {
    /// <summary>
    /// Game configurations provider.
    /// </summary>
    [Inject]
    public GameConfiguration configurations
    {
      // Set through the Inject attribute; OnEnter reads it, so injection has to happen before the
      // state is entered.
      set;
      get;
    }

    [Tooltip("Text field for speed attribute.")]
    public Text fieldSpeed;

    [Tooltip("Text field for protection attribute.")]
    public Text fieldProtection;

    [Tooltip("Text field for stamina attribute.")]
    public Text fieldStamina;

    [Tooltip("Text field for kick attribute.")]
    public Text fieldKick;

    [Tooltip("Text field for player coins.")]
    public Text fieldCoins;

    public override void Reset()
    {
      fieldSpeed = null;
      fieldProtection = null;
      fieldStamina = null;
      fieldKick = null;
      fieldCoins = null;
    }

    /// <summary>
    /// Each number is written with plain ToString, so no plus sign or percent is added, unlike the
    /// formatting the store item renderer applies.
    /// </summary>
    public override void OnEnter()
    {
      if(fieldSpeed != null)
      {
        fieldSpeed.text = configurations.attributes.speed.ToString();
      }
      if(fieldProtection != null)
      {
        fieldProtection.text = configurations.attributes.protection.ToString();
      }
      if(fieldStamina != null)
      {
        fieldStamina.text = configurations.attributes.stamina.ToString();
      }
      if(fieldKick != null)
      {
        fieldKick.text = configurations.attributes.kick.ToString();
      }
      if(fieldCoins != null)
      {
        fieldCoins.text = configurations.attributes.coins.ToString();
      }

      // Finishing here ends the action in the same frame, so the FSM does not keep it running.
      Finish();
    }
  }
}
