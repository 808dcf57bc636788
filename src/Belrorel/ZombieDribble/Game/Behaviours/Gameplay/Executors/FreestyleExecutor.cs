using System;
using Belrorel.Framework.Behaviours.Cameras;
using Belrorel.Framework.Behaviours.Core;
using Belrorel.Framework.Behaviours.Modifiers;
using Belrorel.Framework.Services.Abstractions;
using Belrorel.Framework.Util;
using Belrorel.ZombieDribble.Common.ValueObjects;
using Belrorel.ZombieDribble.Game.Behaviours.Controllers;
using Belrorel.ZombieDribble.Game.Services;
using Adic;
using UnityEngine;

namespace Belrorel.ZombieDribble.Game.Behaviours.Gameplay.Executors
{
	/// <summary>
	/// Executor for the player's freestyle action.
	/// </summary>
	[AddComponentMenu("Game/Gameplay/Freestyle Executor")]
	public class FreestyleExecutor : AnimatorExecutor
	{
		#region Inspector
		/// <summary>
		/// Reference to the camera, to perform zoom in.
		/// </summary>
		[Header("Camera")]
		[Tooltip("Reference to the camera, to perform zoom in.")]
		public HandcamFollow camera;

		/// <summary>
		/// Startup index on the state set.
		/// </summary>
		[Tooltip("Startup index on the state set.")]
		public int stateSetIndex;

		/// <summary>
		/// Startup index on the last state set.
		/// </summary>
		[Tooltip("Startup index on the last state set.")]
		public int lastStateSetIndex;
		
		/// <summary>
		/// FSM listeners.
		/// </summary>
		[Header("FSM Listener")]
		[Tooltip("FSM listeners.")]
		public PlayMakerFSM[] listeners;
		
		/// <summary>
		/// Freestyle animator bool variable name.
		/// </summary>
		[Tooltip("Freestyle animator bool variable name.")]
		public string variableName = "Freestyle";
		
		/// <summary>
		/// The mask to be applied when displaying the score.
		/// </summary>
		[Tooltip("The mask to be applied when displaying the score.")]
		public string mask = "+{0}";
		
		/// <summary>
		/// Base score for the freestyle.
		/// </summary>
		[Tooltip("Base score for the freestyle.")]
		public int baseScore = 1;
		
		/// <summary>
		/// Sequence score for the freestyle.
		/// </summary>
		[Tooltip("Sequence score for the freestyle.")]
		public int sequenceScore = 10;
		
		/// <summary>
		/// Quantity of freestyle kicks to be performed to earn a sequence score.
		/// </summary>
		[Tooltip("Quantity of freestyle kicks to be performed to earn a sequence score.")]
		public int sequenceQuantity = 10;
		
		/// <summary>
		/// Freestyle scored sound name.
		/// </summary>
		[Tooltip("Freestyle scored sound name.")]
		public string scoredSoundName = "FreestyleKick";
		
		/// <summary>
		/// Indicates whether the score indicator should be spawned.
		/// </summary>
		[Tooltip("Indicates whether the score indicator should be spawned.")]
		public bool spawnScoreIndicator = true;

		/// <summary>
		/// Camera state set name to be started.
		/// </summary>
		[Tooltip("Camera state set name to be started.")]
		public string stateSetName = "Freestyle";

		/// <summary>
		/// The delay when returning to the last camera state set (seconds).
		/// </summary>
		[Tooltip("The delay when returning to the last camera state set (seconds).")]
		public float lastStateSetDelay = 1f;

		/// <summary>
		/// Event name to be dispatched when the freestyle produces a score.
		/// </summary>
		[Tooltip("Event name to be dispatched when the freestyle produces a score.")]
		public string scoredEventName = "FreestyleScored";
		#endregion

		#region Injections
		/// <summary>
		/// A reference to the game session.
		/// </summary>
		[Inject, HideInInspector]
		public GameSession gameSession;

		/// <summary>
		/// Score indicator spawner.
		/// </summary>
		[Inject, HideInInspector]
		public ScoreIndicatorSpawner scoreIndicatorSpawner;
		
		/// <summary>
		/// Audio player to execute sound.
		/// </summary>
		[Inject, HideInInspector]
		public IAudioPlayer audioPlayer;
		#endregion

		#region Attributes
		/// <summary>
		/// Indicates whether freestyle kicks are running.
		/// </summary>
		bool isRunning;

		/// <summary>
		/// The current freestyle kick quantity performed
		/// </summary>
		int quantity;

		/// <summary>
		/// The multiplier to be applied when calculating the score.
		/// </summary>
		int multiplier;

		/// <summary>
		/// Name of the last camera state to return when finished.
		/// </summary>
		string lastStateSetName;
		#endregion

		#region IActionExecutor implementation
		/// <summary>
		/// Execute freestyle kicking.
		/// </summary>
		public override void Execute ()
		{
			// Each run starts a fresh sequence: kick count back to 0 and multiplier back to 1.
			isRunning = true;

			animator.SetBool(variableName, true);

			quantity = 0;

			multiplier = 1;

			string state = camera.currentStateSetName;
			// If the camera is already in the freestyle set, the earlier return target is kept.
			// Otherwise Cancel would "return" to the freestyle set itself.
			lastStateSetName = state.Equals(stateSetName) ? lastStateSetName : state;

			camera.ChangeStateSet(stateSetName, stateSetIndex);
		}

		/// <summary>
		/// Here you can optionally cancel the action, when executed.
		/// </summary>
		public override void Cancel ()
		{
			// Cancel is a no-op when not running, so the camera is not switched back twice.
			if (!isRunning)
			{
				return;
			}

			isRunning = false;
			
			animator.SetBool(variableName, false);
			
			camera.ChangeStateSet(lastStateSetName, lastStateSetIndex, lastStateSetDelay);
		}

		/// <summary>
		/// Indicates whether this action can be executed.
		/// </summary>
		/// <returns><c>true</c>, if can be executed, <c>false</c> otherwise.</returns>
		public override bool CanExecute ()
		{
			// With no game session, stamina is not checked at all. With one, stamina must be
			// strictly above zero.
			return !isRunning && base.CanExecute() && (gameSession == null || gameSession.stamina > 0);
		}

		/// <summary>
		/// Indicates whether this action is running.
		/// </summary>
		/// <returns><c>true</c>, if it is running, <c>false</c> otherwise.</returns>
		public override bool IsRunning ()
		{
			return isRunning;
		}
		#endregion

		#region Freestyle listeners
		/// <summary>
		/// Listens for the freestyle score including, indicating and playing sound if it's the case.
		/// </summary>
		public void FreestyleScored()
		{
			// With the defaults (base 1, sequence 10, quantity 10), kicks 1–9 score 1 each and
			// kick 10 scores 10. The multiplier then becomes 2, so kicks 11–19 score 2 and kick 20
			// scores 20.
			var score = baseScore * multiplier;
			
			// The count is incremented before comparing. A sequenceQuantity below 1 never matches,
			// so no sequence bonus is ever given.
			if (++quantity == sequenceQuantity)
			{
				quantity = 0;

				// The sequence score replaces the base score for this kick rather than adding to
				// it. It uses the multiplier from before the increment.
				score = sequenceScore * multiplier;
				multiplier++;
			}

			// Counters advance once per scored kick, whether or not it completed a sequence.
			gameSession.freestyleCounter++;
			gameSession.wave.freestyles++;
			gameSession.score += score;
			
			audioPlayer.PlaySound(scoredSoundName);
			
			if (spawnScoreIndicator)
			{
				scoreIndicatorSpawner.Spawn(score, mask, transform);
			}

			// Listeners are notified after the session is updated, so they see the new score.
			for (int i = 0; i < listeners.Length; i++)
			{
				listeners[i].SendEvent(scoredEventName);
			}
		}
		#endregion
	}
}
