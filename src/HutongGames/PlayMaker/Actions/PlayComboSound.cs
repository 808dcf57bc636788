/*
 * Plays a combo sound chosen by the session multiplier, then finishes.
 */
using UnityEngine;
using Belrorel.Framework.FSM;
using Belrorel.Framework.Services.Abstractions;
using Belrorel.ZombieDribble.Common.ValueObjects;
using Adic;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Audio)]
	[Tooltip("Plays combo sounds based on the current combo counter.")]
	public class PlayComboSound : InjectedFsmStateAction
	{
		[RequiredField]
		[Tooltip("Game session object, from which the multiplier will be checked.")]
		public FsmObject session;

		[RequiredField]
		[Tooltip("Sounds to play. The indexes indicates the order of the combo effects. The last one is used for all subsequent values.")]
		public string[] sounds;

		[Inject]
		public IAudioPlayer audioPlayer{get;set;}

		public override void Reset()
		{
			session = null;
			sounds = null;
		}
		
		public override void OnEnter()
		{
			GameSession gameSession = (GameSession)session.Value;
			int sound = 0;

			// The index is the multiplier minus one, capped at the last entry: with three sounds,
			// multiplier 2 plays index 1 and multiplier 5 plays index 2.
			if( gameSession.multiplier > sounds.Length )
				sound = sounds.Length - 1;
			else
				sound = gameSession.multiplier - 1;

			// Multipliers of 0 or below would give a negative index, so they fall back to the
			// first sound.
			string soundToPlay = sounds[sound < 0 ? 0 : sound];
			audioPlayer.PlaySound(soundToPlay);

			this.Finish();
		}
	}
}
