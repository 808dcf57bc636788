/*
 * Shows the current wave's day number in a Text field, using an injected localized template. The
 * localization key's text must contain a {0} placeholder for the day. The action finishes on
 * entry.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using Belrorel.Framework.Localization.Readers.Plist;
using Belrorel.ZombieDribble.Common.ValueObjects;
using Belrorel.Framework.FSM;
using Adic;
using Belrorel.Framework.Services.Abstractions;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Update day texts.
	/// </summary>
	[ActionCategory("UI")]
	[Tooltip("Updates day numbers texts on the screen.")]
	public class UpdateDayText : InjectedFsmStateAction 
    {
        [Inject]
        public ILocalization localization { get; set; }
		
		[RequiredField]
		[UIHint(UIHint.FsmObject)]
		[Tooltip("Game session object.")]
		public FsmObject session;
	
		[RequiredField]
		[Tooltip("Text field for the day number.")]
		public Text textFieldDay;

		[RequiredField]
        [Tooltip("Localization key to get text from. It must provide {0} entry for the day number.")]
        public string LocalizationKey;
		
		public override void Reset ()
		{
			this.session = null;
			this.textFieldDay = null;
            this.LocalizationKey = "DayIndicator";
		}
		
		public override void OnEnter ()
		{
			GameSession session = (GameSession)this.session.Value;
			
			// The day count is the value UpdateWaveData increases. For example, "Day {0}" with
			// days 3 shows "Day 3", with no change of case.
			this.textFieldDay.text = string.Format(this.localization.GetText(this.LocalizationKey), session.wave.days);
            
            Finish();
		}
	}
}
