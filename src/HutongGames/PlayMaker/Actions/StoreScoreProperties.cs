/*
 * Copies the points value from a game object's ScoreProperties component into an FSM integer
 * variable, then finishes.
 */
using UnityEngine;
using Belrorel.ZombieDribble.Game.Behaviours.Properties;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Properties")]
	[Tooltip("Stores score properties of a given GameObject in a variable.")]
	public class StoreScoreProperties : FsmStateAction
	{
		[RequiredField]
		[Tooltip("Game object that contains the score properties.")]
		[CheckForComponent(typeof(ScoreProperties))]
		public FsmOwnerDefault gameObject;

		[RequiredField]
		[Tooltip("Variable that will store the points.")]
		public FsmInt points;

		public override void Reset()
		{
			gameObject = null;
			points = 0;
		}
		
		public override void OnEnter()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(this.gameObject);
			
			// When the owner target resolves to no object, the variable keeps its previous value.
			if(go != null) 
				this.points.Value = go.GetComponent<ScoreProperties>().points;

			this.Finish();
		}
	}
}
