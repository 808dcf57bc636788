/*
 * Drives the combo multiplier display each frame: it shows the label and a countdown image while
 * the multiplier is above 1, restarts the countdown whenever the multiplier changes, and on expiry
 * either clears the multiplier or steps it down one at a time.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using Belrorel.Framework.Util;
using UnityEngine.UI;
using Belrorel.ZombieDribble.Common.ValueObjects;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Gameplay")]
	[Tooltip("Updates the battery stat.")]
	public class ComboMultiplier : FsmStateAction
	{
		[RequiredField]
		[Tooltip("Game session object.")]
		public FsmObject session;
		[Tooltip("Label of the score multiplier.")]
		[RequiredField]
		public Text label;
		[Tooltip("The mask to be applied when displaying the multiplier.")]
		[RequiredField]
		public string mask;
		[RequiredField]
		[Tooltip("Animator for the score multiplier. Should contain the parameters Display (bool) and Change (trigger).")]
		public Animator animator;
		[Tooltip("Timer image.")]
		[RequiredField]
		public Image timerImage;
		[Tooltip("Indicates whether the reset of the combo should be by decreasing (true) or direct (false).")]
		public bool resetDecreasing = false;
		[RequiredField]
		[Tooltip("Interval to decrease the multiplier if no combo took place.")]
		public FsmFloat interval;
		[Tooltip("Indicates whether the timer should be on real time.")]
		public bool realtime = false;

		/// <summary>
		/// Static, so timer and lastMultiplier are shared by every instance of this action and are
		/// rebuilt by each instance's Awake.
		/// </summary>
		private static Timer timer;
		private static int lastMultiplier;

		private GameSession gameSession;

		private const string PARAM_DISPLAY_NAME = "Display";
		private const string PARAM_CHANGE_NAME = "Change";

		public override void Awake()
		{
			timer = new Timer(interval.Value, realtime);
			lastMultiplier = 0;
		}

		public override void Reset()
		{
			session = null;
			label = null;
			mask = "x{0}";
			animator = null;
			resetDecreasing = false;
			interval = 2;
			realtime = false;
		}
		
		public override void OnEnter()
		{
			gameSession = (GameSession)session.Value;
		}

		public override void OnUpdate()
		{
			if( gameSession.multiplier > 1 )
			{
				animator.SetBool(PARAM_DISPLAY_NAME, true);

				if( lastMultiplier != gameSession.multiplier )
				{
					SetMultiplierText();
					lastMultiplier = gameSession.multiplier;
					// A new multiplier value gives the player a full interval again.
					timer.Reset();
				}

				if( timer.Tick() )
				{
					// With resetDecreasing, each expiry lowers the multiplier by one and returns
					// early until it reaches 1; e.g. 3 goes to 2, the next frame sees the change
					// and restarts the timer, and the following expiry takes 2 to 1 and falls
					// through to clear it.
					if( resetDecreasing && --gameSession.multiplier != 1 ) return;

					// Set to zero rather than 1, so the display branch stays off until the
					// multiplier rises above 1 again.
					gameSession.multiplier = 0;
					animator.SetBool(PARAM_DISPLAY_NAME, false);
				}
				else
				{
					timerImage.fillAmount = 1 - timer.percentage;
				}
			}
			else
			{
				// Multipliers of 1 or less hide the countdown.
				timerImage.fillAmount = 0;
			}
		}

		protected void SetMultiplierText()
		{
			label.text = string.Format(mask, gameSession.multiplier);
			animator.SetTrigger(PARAM_CHANGE_NAME);
		}
	}
}
