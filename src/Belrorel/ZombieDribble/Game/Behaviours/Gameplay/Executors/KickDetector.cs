using System;
using System.Collections;
using System.Collections.Generic;
using Belrorel.Framework.Behaviours.Core;
using Belrorel.Framework.Behaviours.References;
using Belrorel.Framework.Behaviours.UI;
using UnityEngine;

namespace Belrorel.ZombieDribble.Game.Behaviours.Gameplay.Executors
{
	/// <summary>
	/// Target detector for kick action.
	/// </summary>
	[AddComponentMenu("Game/Gameplay/Kick Detector")]
	public class KickDetector : BaseBehaviour
	{
		#region Inspector
		/// <summary>
		/// Target tag to check.
		/// </summary>
		[Tooltip("Target tag to check.")]
		[TagSelector]
		public string targetTag;
		
		/// <summary>
		/// State names when dribble can occur.
		/// </summary>
		[Tooltip("State names when dribble can occur.")]
		public List<string> kickingStateNames;
		
		/// <summary>
		/// Target image.
		/// </summary>
		[Tooltip("Target image.")]
		public UIFollowTarget targetUI;
		
		/// <summary>
		/// Minimum distance.
		/// </summary>
		[Tooltip("Minimum distance.")]
		[Range(0.5f, 50f)]
		public float minDistance = 2f;
		
		/// <summary>
		/// Maximum distance.
		/// </summary>
		[Tooltip("Maximum distance.")]
		[Range(0.5f, 50f)]
		public float maxDistance = 5f;
		
		/// <summary>
		/// Minimum angle between this game object and the target to match a detection.
		/// </summary>
		[Range(0f, 360)]
		[Tooltip("Minimum angle between this game object and the target to match a detection.")]
		public float minAngle = 90f;
		
		/// <summary>
		/// Maximum angle between this game object and the target to match a detection.
		/// </summary>
		[Tooltip("Maximum angle between this game object and the target to match a detection.")]
		[Range(0f, 360)]
		public float maxAngle = 180f;

		/// <summary>
		/// Checking enemy delay (seconds).
		/// </summary>
		[Tooltip("Checking enemy delay (seconds).")]
		public float checkingDelay = 0.25f;
		#endregion

		#region  Attributes
		/// <summary>
		/// Handle of the running detection loop, kept so OnDisable can stop it.
		/// </summary>
		protected Coroutine detector;

		/// <summary>
		/// Squared bounds let the loop compare sqrMagnitude without a square root. They are
		/// computed only in Awake, so later changes to minDistance or maxDistance have no effect.
		/// </summary>
		protected float minSqrDistance;

		protected float maxSqrDistance;

		protected Transform closestTransform;
		#endregion

		#region Properties
		/// <summary>
		/// The closest target.
		/// </summary>
		/// <value>The closest.</value>
		public Transform closest
		{
			get { return closestTransform; }
			protected set
			{
				// Stores the target's "Head" child rather than the target itself. A target without
				// that child yields null, and the UI marker follows the same transform.
				targetUI.target = closestTransform = value == null ? null : value.FindChild("Head");
			}
		}
		#endregion

		#region Behaviour methods
		protected override void Awake()
		{
			base.Awake();

			minSqrDistance = Mathf.Pow(minDistance, 2);
			maxSqrDistance = Mathf.Pow(maxDistance, 2);
		}

		protected void OnEnable()
		{
			// Started on every enable and stopped in OnDisable, so only one loop runs at a time.
			detector = StartCoroutine(DetectTarget());
		}

		protected void OnDisable()
		{
			if (detector != null)
			{
				StopCoroutine(detector);
				detector = null;
			}
		}
		#endregion

		#region Methods
		protected IEnumerator DetectTarget()
		{
			while (true)
			{
				// The wait comes first, so closest keeps its previous value for checkingDelay
				// seconds after enabling.
				yield return new WaitForSeconds(checkingDelay);

				GameObject[] targets = GameObject.FindGameObjectsWithTag(targetTag);
			
				Transform closestTarget = null;
				// Starting at the maximum means only targets inside maxDistance pass, and each
				// match narrows the bound to the nearest so far.
				float closestDistance = maxSqrDistance;

				for (int i = 0; i < targets.Length; i++)
				{
					var target = targets[i];

					var targetRenderers = target.GetComponent<RenderersReference>();

					// Only the first renderer decides visibility. Targets without
					// RenderersReference are treated as visible.
					if (targetRenderers != null && !targetRenderers.renderers[0].isVisible)
					{
						continue;
					}

					var targetTransform = target.GetComponent<Transform>();
				
					// The vector points from the target toward this object. A target straight
					// ahead measures 180° and one straight behind measures 0°, so the default
					// 90–180 range accepts the front half.
					var direction = transform.position - targetTransform.position;
					var sqrDistance = direction.sqrMagnitude;
					var isInRange = sqrDistance >= minSqrDistance && sqrDistance < closestDistance;
					var isInAngle = true;

					// The angle test is skipped only when the bounds span the whole 0–360.
					if (minAngle != 0f || maxAngle != 360f)
					{
						var angle = Vector3.Angle(transform.forward, direction);
						isInAngle = angle >= minAngle && angle < maxAngle;
					}

					if (isInRange && isInAngle)
					{
						var fsm = target.GetComponent<PlayMakerFSM>();
						// Targets with an FSM count only while in one of kickingStateNames.
						// Targets without one always count.
						if (fsm != null && !kickingStateNames.Contains(fsm.ActiveStateName))
						{
							continue;
						}

						closestTarget = targetTransform;
						closestDistance = sqrDistance;
					}
				}

				// Assigned on every pass, including null when nothing matched, which also clears
				// the UI marker.
				closest = closestTarget;
			}
		}
		#endregion
	}
}
