using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Belrorel.Framework.Behaviours.Core;
using Belrorel.Framework.Behaviours.Modifiers;
using Belrorel.Framework.Services.Abstractions;
using Belrorel.ZombieDribble.Game.Behaviours.Controllers;
using Adic;
using UnityEngine;
using Belrorel.Framework.Behaviours.Cameras;

namespace Belrorel.ZombieDribble.Game.Behaviours.Gameplay.Executors
{
	/// <summary>
	/// Kick executor.
	/// </summary>
	[RequireComponent(typeof(KickDetector))]
	[RequireComponent(typeof(ThirdPersonCharacter))]
	[RequireComponent(typeof(Animator))]
	[AddComponentMenu("Game/Gameplay/Kick Executor")]
	public class KickExecutor : BaseBehaviour, IActionExecutor
	{
		#region Inspector
		/// <summary>
		/// Physical Ball renderer.
		/// </summary>
		[Tooltip("Physical Ball renderer.")]
		[Header("Objects")]
		public Renderer physicalBallRenderer;

		/// <summary>
		/// Shadow of the physical ball.
		/// </summary>
		[Tooltip("Shadow of the physical ball.")]
		public ShadowProjector physicalBallShadow;

		/// <summary>
		/// Animated renderer.
		/// </summary>
		[Tooltip("Animated renderer.")]
		public Renderer animatedBallRenderer;

		/// <summary>
		/// Shadow of the animated ball.
		/// </summary>
		[Tooltip("Shadow of the animated ball.")]
		public ShadowProjector animatedBallShadow;

		/// <summary>
		/// Main ball position matcher.
		/// </summary>
		[Tooltip("Main ball position matcher.")]
		public MatchPosition ballPositionMatcher;
		
		/// <summary>
		/// Kick particle effect.
		/// </summary>
		[Tooltip("Kick particle effect.")]
		public ParticleSystem kickEffect;
		
		/// <summary>
		/// The local ball kick position.
		/// </summary>
		[Header("Positions")]
		[Tooltip("The local ball kick position.")]
		public Vector3 localKickPosition;
		
		/// <summary>
		/// The local ball return position.
		/// </summary>
		[Tooltip("The local ball return position.")]
		public Vector3 localReturnPosition;
		
		/// <summary>
		/// Return easing type.
		/// </summary>
		[Tooltip("Return easing type.")]
		public iTween.EaseType returnEasing;

		/// <summary>
		/// Camera shaker.
		/// </summary>
		[Tooltip("Camera shaker.")]
		[Header("Camera")]
		public GameObjectShaker cameraShaker;

		/// <summary>
		/// Camera handcam follower. Used to keep the zoom when kicking.
		/// </summary>
		[Tooltip("Camera handcam follower. Used to keep the zoom when kicking.")]
		public HandcamFollow follower;

		/// <summary>
		/// Camera states im which the keeping of the zoom should occur.
		/// </summary>
		[Tooltip("Camera states im which the keeping of the zoom should occur.")]
		public int[] cameraStates;
		
		/// <summary>
		/// Indicates whether debug is enabled.
		/// </summary>
		[Tooltip("Indicates whether debug is enabled.")]
		[Header("Debugging")]
		public bool debugEnabled;
		#endregion
		
		#region Kick
		/// <summary>
		/// When checking for closest position, the precision to be used (units).
		/// </summary>
		[Header("Kick")]
		[Tooltip("When checking for closest position, the precision to be used (units).")]
		public float precision = 0.01f;
		
		/// <summary>
		/// Ball kick speed (u/s).
		/// </summary>
		[Tooltip("Ball kick speed (u/s).")]
		public float kickSpeed = 1f;
		#endregion
		
		#region Return
		/// <summary>
		/// Return duration (seconds).
		/// </summary>
		[Tooltip("Return duration (seconds).")]
		[Header("Return")]
		public float returnDuration = 1f;

		/// <summary>
		/// Minimum return height, calculated from the origin point (units).
		/// </summary>
		[Tooltip("Minimum return height, calculated from the origin point (units).")]
		public float minReturnHeight = 1f;

		/// <summary>
		/// Maximum return height, calculated from the origin point (units).
		/// </summary>
		[Tooltip("Maximum return height, calculated from the origin point (units).")]
		public float maxReturnHeight = 1.5f;
		
		/// <summary>
		/// Time to wait before allowing a new kick (seconds).
		/// </summary>
		[Tooltip("Time to wait before allowing a new kick (seconds).")]
		public float waitBeforeNextKick = 1f;

		/// <summary>
		/// Time to wait before forcing enable kicking after start returning (seconds).
		/// </summary>
		[Tooltip("Time to wait before forcing enable kicking after start returning (seconds).")]
		public float waitEnableKick = 0.5f;
		#endregion
		
		#region Animation
		/// <summary>
		/// Animator kick trigger parameter name.
		/// </summary>
		[Tooltip("Animator kick trigger parameter name.")]
		[Header("Animation parameters")]
		public string animatorKickTrigger = "Kick";
		
		/// <summary>
		/// Animator return trigger parameter name.
		/// </summary>
		[Tooltip("Animator return trigger parameter name.")]
		public string animatorReturnTrigger = "Return";
		#endregion

		#region FSM Events
		/// <summary>
		/// Event's name to be dispatched when the enemy is stunned.
		/// </summary>
		[Tooltip("Event's name to be dispatched when the enemy is stunned.")]
		[Header("FSM events")]
		public string fsmStunEvent = "Stun";
		#endregion

		#region Audio
		/// <summary>
		/// Kick sound name.
		/// </summary>
		[Tooltip("Kick sound name.")]
		[Header("Sound effects")]
		public string soundKick = "Kick";

		/// <summary>
		/// Ball hit sound name.
		/// </summary>
		[Tooltip("Ball hit sound name.")]
		public string soundHit = "BallHit";
		#endregion

		#region Camera
		/// <summary>
		/// Camera shake duration (seconds).
		/// </summary>
		[Tooltip("Camera shake duration (seconds).")]
		public float shakeDuration = 1f;

		/// <summary>
		/// Time to wait on the current camera zoom.
		/// </summary>
		[Tooltip("Time to wait on the current camera zoom.")]
		public float waitOnCurrentZoom = 2f;
		#endregion

		#region Injections
		/// <summary>
		/// Audio player to execute sound.
		/// </summary>
		[Inject]
		public IAudioPlayer audioPlayer;
		#endregion

		#region Attributes
		/// <summary>
		/// The player's animator.
		/// </summary>
		private Animator animator;

		/// <summary>
		/// The detector.
		/// </summary>
		private KickDetector detector;

		/// <summary>
		/// The third player's controller.
		/// </summary>
		private ThirdPersonCharacter controller;

		/// <summary>
		/// The ball transform.
		/// </summary>
		private Transform ball;

		/// <summary>
		/// The closest player found.
		/// </summary>
		Transform closest;

		/// <summary>
		/// The kicker coroutine.
		/// </summary>
		Coroutine kicker;

		/// <summary>
		/// The kicking actiob name.
		/// </summary>
		const string ENABLE_KICKING_METHOD = "EnableKicking";
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Belrorel.ZombieDribble.Game.Behaviours.Gameplay.Executors.KickExecutor"/> is kicking.
		/// </summary>
		/// <value><c>true</c> if is kick; otherwise, <c>false</c>.</value>
		public bool isKicking { get; protected set; }
		
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Belrorel.ZombieDribble.Game.Behaviours.Gameplay.Executors.KickExecutor"/> is charged.
		/// </summary>
		/// <value><c>true</c> if charged; otherwise, <c>false</c>.</value>
		public bool charged
		{
			// Charge state is read straight from the effect, so anything else that plays or stops
			// kickEffect changes it too.
			get { return kickEffect.isPlaying; }
			set
			{
				if (debugEnabled)
				{
					Debug.LogFormat("Charge state: {0}", value);		
				}

				if (value)
				{
					kickEffect.Play(true);
				}
				else
				{
					kickEffect.Stop();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Belrorel.ZombieDribble.Game.Behaviours.Gameplay.Executors.KickExecutor"/> has the physical ball displayed.
		/// </summary>
		/// <value><c>true</c> if physical ball displayed; otherwise, <c>false</c>.</value>
		public bool physicalBallDisplay
		{
			get { return physicalBallRenderer.enabled; }
			set
			{
				// Exactly one ball (renderer plus shadow) is shown at a time. The position matcher
				// runs only with the animated ball, and the charge effect follows the physical
				// ball.
				animatedBallRenderer.enabled = !value;
				physicalBallRenderer.enabled = value;
				ballPositionMatcher.enabled = !value;
				animatedBallShadow.enabled = !value;
				physicalBallShadow.enabled = value;
			
				charged = value;
			}
		}
		#endregion

		#region Behaviour methods
		/// <summary>
		/// Awake script context behaviour.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			animator = GetComponent<Animator>();
		
			detector = GetComponent<KickDetector>();
		
			controller = GetComponent<ThirdPersonCharacter>();
		
			ball = physicalBallRenderer.GetComponent<Transform>();

			// The full display state is set later by OnEnable. This only hides the physical shadow
			// early.
			physicalBallShadow.enabled = false;
		}

		protected void OnEnable()
		{
			// Enabling reuses the disable path: not kicking, animated ball shown, rotation on, no
			// kick coroutine.
			OnDisable();
		}
		
		/// <summary>
		/// OnDisable script context behaviour.
		/// </summary>
		protected void OnDisable()
		{
			isKicking = false;
			
			physicalBallDisplay = false;
			controller.rotationEnabled = true;

			if (kicker != null)
			{
				StopCoroutine(kicker);
				kicker = null;
			}
		}
		#endregion

		#region IActionExecutor implementation
		/// <summary>
		/// Execute the action.
		/// </summary>
		public void Execute ()
		{
			// Execute guards itself, so it needs a detected target and no kick in progress.
			if (!CanExecute())
			{
				return;
			}

			isKicking = true;

			// The zoom is held only when the camera's current state index is listed in
			// cameraStates.
			if (Array.IndexOf(cameraStates, follower.currentStateSet.stateIndex) >= 0)
			{
				follower.WaitOnCurrentState(waitOnCurrentZoom);
			}

			// Both triggers are cleared so a stale one from an earlier kick cannot fire out of
			// order.
			animator.ResetTrigger(animatorKickTrigger);
			animator.ResetTrigger(animatorReturnTrigger);

			// The target is snapshotted here, so the ball keeps flying to it even if the detector
			// picks another one later. This is the target's "Head" child.
			closest = detector.closest;
			controller.rotationEnabled = false;

			// Uses the character's own height, so the character turns only around the vertical
			// axis.
			Vector3 lookPosition = new Vector3(closest.position.x, transform.position.y, closest.position.z);

			transform.LookAt(lookPosition);
			
			animator.SetTrigger(animatorKickTrigger);
		}

		public void Cancel ()
		{
		}

		public bool CanExecute ()
		{
			return !isKicking && detector.closest != null;
		}

		public bool IsRunning()
		{
			return isKicking;
		}
		#endregion

		#region Player and ball coordination
		/// <summary>
		/// Performs the kick, indicating the ball in the right actions.
		/// </summary>
		public void PerformKick()
		{
			// The flight logic starts only when PerformKick is called, not in Execute.
			kicker = StartCoroutine(ExecuteKickLogic());
		}

		/// <summary>
		/// Indicates the ball has returned.
		/// </summary>
		public void BallReturned()
		{
			controller.rotationEnabled = true;

			// A zero wait enables kicking at once instead of scheduling it.
			if (waitBeforeNextKick == 0)
			{
				EnableKicking();
			}
			else
			{
				Invoke(ENABLE_KICKING_METHOD, waitBeforeNextKick);
			}
		}
		#endregion
		
		#region Logic
		/// <summary>
		/// Executes the kick logic.
		/// </summary>
		protected IEnumerator ExecuteKickLogic()
		{
			ball.position = transform.TransformPoint(localKickPosition);
			physicalBallDisplay = true;	
			audioPlayer.PlaySound(soundKick);
			cameraShaker.Shake(shakeDuration);

			// Random spin of 0–180 degrees per second on each axis, scaled by kickSpeed. For
			// example, kickSpeed 2 gives up to 360 degrees per second.
			Vector3 rotation = new Vector3(UnityEngine.Random.Range(0f, 180f), UnityEngine.Random.Range(0f, 180f), UnityEngine.Random.Range(0f, 180f));
			rotation *= kickSpeed;

			while (true)
			{
				// MoveTowards never overshoots. Each step covers at most kickSpeed × deltaTime
				// units.
				ball.position = Vector3.MoveTowards(ball.position, closest.position, Time.deltaTime * kickSpeed);
				ball.Rotate(rotation * Time.deltaTime);

				// precision is compared with a squared distance. The default 0.01 means the ball
				// is within 0.1 units.
				if (Vector3.SqrMagnitude(ball.position - closest.position) < precision)
				{
					// closest is the "Head" child, so the FSM is looked up on its parent.
					var fsm = closest.parent.GetComponent<PlayMakerFSM>();
					if (fsm != null)
					{
						fsm.SendEvent(fsmStunEvent);
					}

					audioPlayer.PlaySound(soundHit);
					break;
				}

				yield return new WaitForFixedUpdate();
			}

			Vector3 worldReturnPosition = transform.TransformPoint(localReturnPosition);
			var returnHeight = UnityEngine.Random.Range(minReturnHeight, maxReturnHeight);

			// The midpoint is lifted by returnHeight to form an arc. For example, a ball at
			// (0,0,4) returning to (0,0,0) with height 1.2 peaks at (0,1.2,2).
			Vector3[] path = new Vector3[]
			{
				ball.position, // bottom
				ball.position + ((worldReturnPosition - ball.position) * 0.5f) + new Vector3(0, returnHeight, 0), // top
				worldReturnPosition // return
			};

			iTween.MoveTo(physicalBallRenderer.gameObject,
			              iTween.Hash(
			              	"path", path,
							"time", returnDuration,
			              	"easetype", returnEasing));
			
			rotation = new Vector3(UnityEngine.Random.Range(0f, 180f), UnityEngine.Random.Range(0f, 180f), UnityEngine.Random.Range(0f, 180f));
			rotation *= kickSpeed;

			// Spin continues for returnDuration seconds of real time while the tween runs.
			var startTime = Time.realtimeSinceStartup;

			while (true)
			{
				ball.Rotate(rotation * Time.deltaTime);

				if (Time.realtimeSinceStartup - startTime >= returnDuration)
				{
					break;
				}
				
				yield return new WaitForFixedUpdate();
			}

			// The animated ball takes over again before the return animation is triggered.
			physicalBallDisplay = false;
			animator.SetTrigger(animatorReturnTrigger);

			// Kicking is re-enabled after waitEnableKick even if BallReturned is never called.
			// Until then isKicking keeps CanExecute false.
			Invoke(ENABLE_KICKING_METHOD, waitEnableKick);
		}

		/// <summary>
		/// Enables the kicking.
		/// </summary>
		protected void EnableKicking()
		{
			// Cancels the other pending call when both BallReturned and the kick logic scheduled
			// one, so it does not fire again later.
			if (IsInvoking(ENABLE_KICKING_METHOD))
			{
				CancelInvoke(ENABLE_KICKING_METHOD);
			}

			kicker = null;
			// Clearing this reopens CanExecute.
			isKicking = false;
		}
		#endregion
	}
}
