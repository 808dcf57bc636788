/*
 * Copies the dribble and freestyle goals into the session's current wave, replacing whatever was
 * there. UpdateDayGoalText later reads these goals back as the denominators of its progress text.
 */
using UnityEngine;
using Belrorel.ZombieDribble.Common.ValueObjects;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Updates day goals.
	/// </summary>
	[ActionCategory("GameSession")]
	[Tooltip("Updates wave goals.")]
	public class UpdateDayGoal : FsmStateAction 
    {
		[RequiredField]
		[Tooltip("Game session object.")]
		[UIHint(UIHint.FsmObject)]
		public FsmObject session;

		[RequiredField]
		[Tooltip("Dribble goal value.")]
		public FsmInt dribbleGoal;

		[RequiredField]
		[Tooltip("Freestyle goal value.")]
		public FsmInt freestyleGoal;

		public override void Reset ()
		{
			this.session = null;
			this.dribbleGoal = null;
			this.freestyleGoal = null;
		}
		
		public override void OnEnter()
		{
            GameSession session = (GameSession)this.session.Value;

            // Only the goals are set here; the wave's current dribble and freestyle counts are
            // left as they are.
            session.wave.dribbleGoal = this.dribbleGoal.Value;
			session.wave.freestyleGoal = this.freestyleGoal.Value;
			
			Finish();
		}
	}
}
