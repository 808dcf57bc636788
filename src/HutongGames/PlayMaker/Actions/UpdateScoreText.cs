/*
 * Copies the session's score into a required Text field. It also copies the dribble, freestyle and
 * coin totals into optional fields when they are assigned. Unassigned optional fields are skipped.
 * The action finishes on entry.
 */
using UnityEngine;
using UnityEngine.UI;
using Belrorel.Framework.Localization.Readers.Plist;
using Belrorel.ZombieDribble.Common.ValueObjects;
using Belrorel.Framework.FSM;
using Adic;
using Belrorel.Framework.Services.Abstractions;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Updates score.
	/// </summary>
	[ActionCategory("UI")]
	[Tooltip("Updates the score text on the screen.")]
	public class UpdateScoreText : InjectedFsmStateAction 
    {

        [Inject]
        public ILocalization localization { get; set; }
		
		[RequiredField]
		[UIHint(UIHint.FsmObject)]
		[Tooltip("Game session object.")]
		public FsmObject session;
		
		[RequiredField]
		[Tooltip("The text field to display the score.")]
		public Text textFieldScore;
		
		[Tooltip("The text field to display the total numbers of dribbles.")]
		public Text textFieldDribbles;
		
		[Tooltip("The text field to display the total numbers of freestyles executed.")]
		public Text textFieldFreestyles;

		[Tooltip("The text field to display the total of coins the user has.")]
		public Text textFieldCoins;
		
		public override void Reset ()
		{
			this.session = null;
			this.textFieldScore = null;
			this.textFieldDribbles = null;
			this.textFieldFreestyles = null;
			this.textFieldCoins = null;
		}
		
		public override void OnEnter ()
		{
			GameSession session = (GameSession)this.session.Value;
			
			// The score field is written every time; the three fields below are written only when
			// they are not null.
			this.textFieldScore.text = session.score.ToString();
			
			// dribbles
			if (this.textFieldDribbles != null)
				this.textFieldDribbles.text = session.dribbleCounter.ToString();
			if (this.textFieldFreestyles != null)
				this.textFieldFreestyles.text = session.freestyleCounter.ToString();
            if (this.textFieldCoins != null)
                this.textFieldCoins.text = session.coins.ToString();
			
			Finish();
		}
	}
}
