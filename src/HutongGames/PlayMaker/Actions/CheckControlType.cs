/*
 * Maps the configured control type to an event through a list of entries set in the inspector.
 */
using System;
using UnityEngine;
using Belrorel.Framework.FSM;
using Belrorel.ZombieDribble.Common.ValueObjects;
using Adic;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Configurations")]
	[Tooltip("Checks the control type and dispatches an event.")]
	public class CheckControlType : InjectedFsmStateAction
	{
		[Serializable]
		public class ControlData
		{
			[RequiredField]
			[Tooltip("Control type.")]
			public int id;

			[RequiredField]
			[Tooltip("Event to be dispatched when the current control is of that type.")]
			public FsmEvent onType;
		}

		[RequiredField]
		[Tooltip("Types of controls and their events.")]
		public ControlData[] controlTypes;

		[Inject]
		public GameConfiguration configurations{get;set;}

		public override void Reset()
		{
			controlTypes = null;
		}
		
		public override void OnEnter()
		{
			// Scans in order and sends only the first matching entry's event; later entries with
			// the same id are ignored.
			for(int i = 0; i < controlTypes.Length; i++)
			{
				ControlData data = controlTypes[i];

				if( data.id == configurations.controlType )
				{
					this.Fsm.Event(data.onType);
					return;
				}
			}

			// With no match, no event is sent and the action just finishes.
			this.Finish();
		}
	}
}
