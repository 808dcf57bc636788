using UnityEngine;
using UnityEngine.UI;
using Adic;
using Belrorel.Framework.Behaviours.Core;
using Belrorel.ZombieDribble.Common.Constants;
using Belrorel.ZombieDribble.Common.ValueObjects;

namespace Belrorel.ZombieDribble.Settings.Behaviours
{
  /// <summary>
  /// Change game configurations when changing a control type.
  /// </summary>
  public class ControlTypeSetter : BaseBehaviour
  {
    [Tooltip("Selection icons, on the same order as the control types numbers.")]
    public Image[] selectionIcons;

    /// <summary>
    /// Game configurations provider.
    /// </summary>
    [Inject, HideInInspector]
    public GameConfiguration configurations;

    [Tooltip("Event to be broadcasted to all FSMs when the control type has changed.")]
    public string fsmEventName = "ControlTypeChanged";

    /// <summary>
    /// Start.
    /// </summary>
    override protected void Start()
    {
      base.Start();
      // Passing the stored value means no event is broadcast on start; only the icons are
      // refreshed.
      SetControlType(configurations.controlType);
    }

    /// <summary>
    /// Set the user control type.
    /// </summary>
    /// <param name="controlType">Control type to set</param>
    public void SetControlType(int controlType)
    {
      // Broadcast only on an actual change, so selecting the current type again sends no FSM
      // event.
      if(configurations.controlType != controlType)
      {
        configurations.controlType = controlType;
        PlayMakerFSM.BroadcastEvent(fsmEventName);
      }

      // Update UI selection icons
      for(int i = 0; i < selectionIcons.Length; i++)
      {
        // Control types count from 1: icon 0 marks type 1, icon 1 marks type 2. A type with no
        // matching icon hides them all.
        selectionIcons[i].gameObject.SetActive(i+1 == configurations.controlType);
      }
    }
  }
}
