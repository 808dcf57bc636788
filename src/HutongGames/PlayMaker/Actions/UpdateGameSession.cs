/*
 * Applies the effects of one gameplay event to the shared session: score, stamina, the score
 * multiplier and its peak, and dribble and enemy counters. Nothing changes unless the session
 * status is Playing. Events that arrive after the game ends are therefore ignored, but the action
 * still finishes.
 */
using UnityEngine;
using Belrorel.ZombieDribble.Common.ValueObjects;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Updates values in the most current game session.
	/// </summary>
	[ActionCategory("GameSession")]
	[Tooltip("Updates values on the game session.")]
	public class UpdateGameSession : FsmStateAction 
    {
		[RequiredField]
		[Tooltip("Game session object.")]
		public FsmObject session;
		
		[Tooltip("Points to be added to the session score.")]
		public FsmInt points;
		
		[Tooltip("Stamina to be added to the stamina counter (0-1).")]
		public FsmFloat stamina;
		
		[Tooltip("Points multiplier to use for the current points being added.")]
		public FsmInt pointsMultiplier;
		
		[Tooltip("Score multiplier to be added to the session multiplier.")]
		public FsmInt multiplier;
		
		[Tooltip("Quantity of dribbles to be added to the counter.")]
		public FsmInt dribbles;

		[Tooltip("Quantity of enemies killed to be added to the counter.")]
		public FsmInt enemiesKilled;
		
		public override void Reset ()
		{
			this.session = null;
			this.points = null;
			this.pointsMultiplier = null;
			this.multiplier = null;
			this.dribbles = null;
			this.enemiesKilled = null;
		}
		
		public override void OnEnter()
		{
            GameSession session = (GameSession)this.session.Value;
            if (session.status == GameSession.GameStatus.Playing) {

    			// Each factor below 1 counts as 1, and a None points multiplier also counts as 1.
    			// For example, 5 points with a None points multiplier, session multiplier 0 and
    			// wave scoreMultiplier 3 add 5 × 1 × 1 × 3 = 15.
    			if (this.points.Value > 0)
                    session.score += this.points.Value * (this.pointsMultiplier.IsNone || this.pointsMultiplier.Value < 1 ? 1 : this.pointsMultiplier.Value) * (session.multiplier < 1 ? 1 : session.multiplier) * (session.wave.scoreMultiplier < 1 ? 1 : session.wave.scoreMultiplier);

                // Stamina is added as given, with no clamping to its 0–1 range here.
                session.stamina += this.stamina.Value;
                // The multiplier is raised after the score is added, so this event's points use
                // the multiplier from before its own increment.
                session.multiplier += this.multiplier.Value;

                // maxMultiplier keeps the highest multiplier reached during the session.
                if (session.multiplier > session.maxMultiplier)
                    session.maxMultiplier = session.multiplier;

                // updates the total on the session
                session.dribbleCounter += this.dribbles.Value;

                // updates the counter on the wave as well
                session.wave.dribbles += this.dribbles.Value;

                // Only positive kill counts are added, while dribbles above are added even when
                // negative.
                if (this.enemiesKilled.Value > 0)
                    session.enemiesKilled += this.enemiesKilled.Value;
            }
            
            Finish();
        }
	}
}
