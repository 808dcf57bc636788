/*
 * Shows progress on the current wave's two goals as "current/goal" text, for dribbles and for
 * freestyles. It can also drive an optional animator for each field. Both fields go through
 * UpdateGoalText, which touches a field and its animator only when the shown text would change.
 * The action then finishes on entry. The trigger and bool names are configurable and default to
 * "Change" and "Achieved".
 */
using UnityEngine;
using UnityEngine.UI;
using Belrorel.ZombieDribble.Common.ValueObjects;
using Belrorel.Framework.FSM;
using Adic;
using Belrorel.Framework.Services.Abstractions;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Update the day goal text on the screen.
	/// </summary>
	[ActionCategory("UI")]
	[Tooltip("Updates drible goal text.")]
	public class UpdateDayGoalText : InjectedFsmStateAction 
    {
        [Inject]
        public ILocalization localization { get; set; }
		
		[RequiredField]
		[UIHint(UIHint.FsmObject)]
		[Tooltip("Game session object.")]
		public FsmObject session;
		
		[RequiredField]
		[Tooltip("Text field for the dribble goal field.")]
		public Text dribbleField;
		
		[Tooltip("Animator for the dribble goal field.")]
		public Animator dribbleAnimator;
		
		[RequiredField]
		[Tooltip("Text field for the freestyle goal field.")]
		public Text freestyleField;
		
		/// <summary>
		/// Optional. When left unassigned, the freestyle text still updates but nothing is
		/// animated.
		/// </summary>
		[Tooltip("Animator for the dribble goal field.")]
		public Animator freestyleAnimator;

		[Tooltip("Name of the animator trigger to call on the animators.")]
		public FsmString animatorChangeName;

		[Tooltip("Name of the animator bool variable that indicates achieved goal on the animators.")]
		public FsmString animatorAchievedName;

		public override void Reset ()
		{
			this.session = null;
			this.dribbleField = null;
			this.dribbleAnimator = null;
			this.freestyleField = null;
			this.freestyleAnimator = null;
            this.animatorChangeName = "Change";
            this.animatorAchievedName = "Achieved";
		}
		
		public override void OnEnter ()
		{
			GameSession session = (GameSession)this.session.Value;
			
			// wave
            this.UpdateGoalText(this.dribbleField, this.dribbleAnimator, session.wave.dribbles, session.wave.dribbleGoal);
            this.UpdateGoalText(this.freestyleField, this.freestyleAnimator, session.wave.freestyles, session.wave.freestyleGoal);
			
			Finish();
		}
		
		/// <summary>
		/// Updates the goal text.
		/// </summary>
		/// <param name="field">Field.</param>
		/// <param name="animator">Animator.</param>
		/// <param name="current">Current.</param>
		/// <param name="goal">Goal.</param>
		protected void UpdateGoalText (Text field, Animator animator, int current, int goal)
		{
			// For example, 4 dribbles against a goal of 10 gives "4/10".
			string text = string.Format("{0}/{1}", current, goal);
			
			// only update if it's different
			if (field.text != text) {
				
				// play a little animation
				field.text = text;
				// Running only when the text changes means re-entering the state with the same
				// counts plays no animation again.
				if (animator != null) {
					animator.SetTrigger(this.animatorChangeName.Value);
					// The achieved bool is true once current reaches or passes the goal: 10/10 and
					// 12/10 are true, 9/10 is false, and a goal of 0 is always true.
					animator.SetBool(this.animatorAchievedName.Value, current >= goal);
				}
			}
		}
	}
}
