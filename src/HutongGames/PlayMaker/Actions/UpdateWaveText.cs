/*
 * Shows the current wave number in a Text field, using an injected localized template. The
 * localization key's text must contain a {0} placeholder for the number. The action finishes on
 * entry.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using Belrorel.Framework.Localization.Readers.Plist;
using Belrorel.ZombieDribble.Common.ValueObjects;
using Belrorel.Framework.FSM;
using Belrorel.Framework.Services.Abstractions;
using Adic;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Update wave texts.
	/// </summary>
	[ActionCategory("UI")]
	[Tooltip("Updates wave numbers texts on the screen.")]
	public class UpdateWaveText : InjectedFsmStateAction 
    {
        [Inject]
        public ILocalization localization { get; set; }
		
		[RequiredField]
		[UIHint(UIHint.FsmObject)]
		[Tooltip("Game session object.")]
		public FsmObject session;
		
		[RequiredField]
		[Tooltip("Text field for the wave number.")]
		public Text textFieldWaveNumber;
		
		[RequiredField]
        [Tooltip("Localization key to get text from. It must provide {0} entry for the wave number.")]
        public string LocalizationKey;
		
		public override void Reset ()
		{
			this.session = null;
			this.textFieldWaveNumber = null;
            this.LocalizationKey = "WaveIndicator";
		}
		
		public override void OnEnter ()
		{
			GameSession session = (GameSession)this.session.Value;
			
			// The number is wave.total, which UpdateWaveData increases. For example, "Wave {0}"
			// with total 4 shows "Wave 4", with no change of case.
			this.textFieldWaveNumber.text = string.Format(this.localization.GetText(this.LocalizationKey), session.wave.total); 
            
            Finish();
		}
	}
}
