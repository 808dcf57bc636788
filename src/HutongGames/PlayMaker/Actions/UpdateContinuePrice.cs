/*
 * Shows the session's current continue price in a Text field, using an injected localized
 * template. The localization key's text must contain a {0} placeholder for the price. The result
 * is shown in upper case and the action finishes on entry.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using Belrorel.Framework.Localization.Readers.Plist;
using Belrorel.ZombieDribble.Common.ValueObjects;
using Adic;
using Belrorel.Framework.FSM;
using Belrorel.Framework.Services.Abstractions;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Updates the continue price.
	/// </summary>
	[ActionCategory("UI")]
	[Tooltip("Updates continue price on the screen.")]
	public class UpdateContinuePrice : InjectedFsmStateAction 
    {
        [Inject]
        public ILocalization localization { get; set; }

		[RequiredField]
		[UIHint(UIHint.FsmObject)]
		[Tooltip("Game session object.")]
		public FsmObject session;
		
		[RequiredField]
		[Tooltip("Text field for the day number.")]
		public Text textField;
		
		[RequiredField]
		[Tooltip("Localization key to get text from. It must provide {0} entry for the price.")]
		public string LocalizationKey;
		
		public override void Reset ()
		{
			this.session = null;
			this.textField = null;
            this.LocalizationKey = "BuyContinue";
		}
		
		public override void OnEnter ()
		{
			GameSession session = (GameSession)this.session.Value;
			
			// The localized text is the format string. For example, "Continue for {0}" with price
			// 150 gives "CONTINUE FOR 150".
			this.textField.text = string.Format(this.localization.GetText(this.LocalizationKey), session.continuePrice).ToUpper();
            
            Finish();
		}
	}
}
