/*
 * Flips the rotationEnabled flag of the animator's ThirdPersonCharacter when an animator state is
 * entered and flips it back when that state exits, so rotation is inverted only while the state
 * runs.
 */
using UnityEngine;
using Belrorel.ZombieDribble.Game.Behaviours.Controllers;

namespace Belrorel.Framework.Behaviours.StateMachine
{
  /// <summary>
  /// Wrapper to integrate with Zombie Dribble structure.
  /// </summary>
  public class ToggleThirdPersonCharacterRotation : StateMachineBehaviour
  {
    private ThirdPersonCharacter controller;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
      if(controller == null)
      {
        controller = animator.GetComponent<ThirdPersonCharacter>();
      }
      controller.rotationEnabled = !controller.rotationEnabled;
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
      // Inverting again restores the value held before entry, whether rotation started enabled or
      // disabled.
      controller.rotationEnabled = !controller.rotationEnabled;
    }
  }
}
