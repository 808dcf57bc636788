/*
 * Periodically casts a ray from the owner toward a target found by reference or by tag, and sends
 * onSight when the ray's first hit is the target itself; a bool can force the event every frame,
 * and an ended game session stops the checks.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;
using Belrorel.Framework.Util;
using Belrorel.ZombieDribble.Common.ValueObjects;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI")]
	[Tooltip("Checks whether a game object is in sight of the current owner.")]
	public class GameObjectInSight : FsmStateAction
	{
		[RequiredField]
		[Tooltip("The source game object to check.")]
		public FsmOwnerDefault source;
		[Tooltip("Sets this game object as the target.")]
		public FsmGameObject target;
		[Tooltip("Sets the target by looking for an object with this tag.")]
		[UIHint (UIHint.Tag)]
		public FsmString targetTag;
		[Tooltip("Boolean variable indicating whether the distance checking should be bypassed.")]
		public FsmBool alwaysOnSight;
		[Tooltip("The offset of the source's position on Y axis.")]
		[RequiredField]
		public FsmVector3 offset;
		[RequiredField]
		[Tooltip("The distance of the sighting.")]
		public FsmFloat distance;
		[RequiredField]
		[Tooltip("The interval to check for sighting.")]
		public FsmFloat interval;
		[Tooltip("Indicates whether the interval should be evaluated in real time.")]
		public bool realTime;
		[Tooltip("Game session object, used to check for game over.")]
		public FsmObject session;
		[RequiredField]
		[Tooltip("Event to send when the game object is on sight.")]
		public FsmEvent onSight;

		private Transform sourceTransform;
		private Transform targetTransform;
		private RaycastHit hit;
		private Timer timer;
		/// <summary>
		/// Read once in Awake; left null when no session is assigned, which disables the game-over
		/// check.
		/// </summary>
		private GameSession currentSession;

		public override void Reset()
		{
			source = null;
			target = null;
			targetTag = null;
			alwaysOnSight = null;
			offset = new Vector3(0f, 0.5f, 0f);
			distance = 10f;
			interval = 0.5f;
			realTime = false;
			onSight = null;
		}

		public override void Awake()
		{
			currentSession = session.Value == null ? null : (GameSession)session.Value;
			
			var go = Fsm.GetOwnerDefaultTarget(this.source);
			if(go != null) sourceTransform = go.GetComponent<Transform>();

			// A direct target reference takes priority over the tag; if neither resolves here,
			// lookup by tag is retried on each tick.
			if( target.Value != null)
				targetTransform = target.Value.GetComponent<Transform>();
			else if( !string.IsNullOrEmpty(targetTag.Value) )
				SetTargetTransformFromTag();
		}

		public override void OnEnter()
		{
			timer = new Timer(this.interval.Value, this.realTime);
		}

		public override void OnUpdate()
		{
			// The bypass is checked before the session and the timer, so onSight is sent on every
			// frame while it is true.
			if( !alwaysOnSight.IsNone && alwaysOnSight.Value )
			{
				Fsm.Event(onSight);
				return;
			}

			// Finishing here ends the checks once the session leaves Playing.
			if( currentSession != null 
			   && currentSession.status != GameSession.GameStatus.Playing )
			{
				this.Finish();
				return;
			}
			
			if( timer.Tick() )
			{
				if( targetTransform == null )
					if( !SetTargetTransformFromTag() ) return;

				// Direction uses the positions without the offset while the ray starts at the
				// offset point, e.g. the default offset raises the origin by 0.5 on Y.
				Vector3 direction = (targetTransform.position - sourceTransform.position).normalized;
			
				// Any collider between source and target within the distance blocks sight, because
				// only a hit whose transform is the target's counts.
				if( Physics.Raycast(sourceTransform.position + offset.Value, direction, out hit, distance.Value) 
				   && hit.transform == targetTransform )
				{
					Fsm.Event(onSight);
				}
			}
		}

		protected bool SetTargetTransformFromTag()
		{
			// FindGameObjectWithTag returns a single active object with the tag, or null when none
			// exists.
			GameObject go = GameObject.FindGameObjectWithTag(targetTag.Value);

			if( go != null)
			{
				targetTransform = GameObject.FindGameObjectWithTag(targetTag.Value).GetComponent<Transform>();
				return true;
			}

			return false;
		}
	}
}
