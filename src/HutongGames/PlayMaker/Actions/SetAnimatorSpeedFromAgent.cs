/*
 * Scales an animator's playback speed by the NavMesh agent's speed times the wave's enemy speed
 * multiplier, capped at a maximum, once per state entry.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using Belrorel.ZombieDribble.Common.ValueObjects;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Animation)]
	[Tooltip("Sets an animator speed from a NavMesh Agent and the GameSession.")]
	public class SetAnimatorSpeedFromAgent : FsmStateAction
	{
		[CheckForComponent(typeof(NavMeshAgent))]
		[CheckForComponent(typeof(Animator))]
		[RequiredField]
		[Tooltip("The game object to set the animation speed.")]
		public FsmOwnerDefault gameObject;

		[RequiredField]
		[Tooltip("Game session object.")]
		public FsmObject session;

		[Tooltip("Maximum speed to be settled.")]
		public FsmFloat maximumSpeed;

		private Animator animator;
		private NavMeshAgent agent;

		public override void Reset()
		{
			gameObject = null;
			session = null;
			maximumSpeed = 3f;
		}
		
		public override void Awake()
		{
			// Components are looked up once in Awake, so later changes to the owner's components
			// are not seen.
			var go = Fsm.GetOwnerDefaultTarget(this.gameObject);
			
			if(go != null) 
			{
				animator = go.GetComponent<Animator>();
				agent = go.GetComponent<NavMeshAgent>();
			}
		}

		public override void OnEnter()
		{
			float newSpeed = agent.speed * ((GameSession)session.Value).wave.enemySpeedMultiplier;
			// Capped at maximumSpeed: an agent speed of 2 with a multiplier of 1.8 gives 3.6,
			// which the default cap of 3 reduces to 3; values below the cap are used as they are.
			animator.speed = newSpeed > maximumSpeed.Value ? maximumSpeed.Value : newSpeed;
			this.Finish();
		}
	}
}
