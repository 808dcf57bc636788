/*
 * Writes the session's coin count into a Text field as a plain integer and finishes in the same
 * frame. No formatting or localization is applied.
 */
using UnityEngine;
using UnityEngine.UI;
using Belrorel.Framework.Localization.Readers.Plist;
using Belrorel.ZombieDribble.Common.ValueObjects;
using Belrorel.Framework.FSM;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Updates coins text.
	/// </summary>
	[ActionCategory("UI")]
	[Tooltip("Updates the coins text on the screen.")]
	public class UpdateCoinsText : FsmStateAction 
    {
		[RequiredField]
		[UIHint(UIHint.FsmObject)]
		[Tooltip("Game session object.")]
		public FsmObject session;
		
		[RequiredField]
		[Tooltip("The text field to update.")]
		public Text textField;
		
		public override void Reset ()
		{
			this.session = null;
			this.textField = null;
		}
		
		public override void OnEnter ()
		{
            GameSession session = (GameSession)this.session.Value;

            // The text is rewritten on every entry, even when the coin count has not changed.
            this.textField.text = session.coins.ToString();
			Finish();
		}
	}
}
