/*
 * A PlayMaker action that waits out an optional silent delay and then shows a whole-second
 * countdown in a Text field. When the countdown runs out it fires counterEnded and finishes. Time
 * comes from FsmTime.RealtimeSinceStartup. isInTimer tells the delay phase apart from the
 * countdown phase. startTime and countingCounter mark the start and length of the current phase,
 * and timer holds the time left in it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Counter.
	/// </summary>
	[ActionCategory("UI")]
	[Tooltip("Counts until 0 from the defined counter and dispatches an event.")]
	public class Counter : FsmStateAction 
    {
		[RequiredField]
		[Tooltip("The text field in which the counter will occur.")]
		public Text textField;
		
		[RequiredField]
		[Tooltip("The delay to start the counter (seconds).")]
		public FsmFloat delay;
		
		[RequiredField]
		[Tooltip("The counter size (seconds).")]
		public FsmInt counter;
		
		[RequiredField]
		[Tooltip("Counter ended event.")]
		public FsmEvent counterEnded;
		
		private bool isInTimer;
		private float startTime;
		private float countingCounter;
		private float timer;
		
		public override void Reset ()
		{
			this.textField = null;
			this.delay = 0f;
			this.counter = 3;
			this.counterEnded = null;
		}

		public override void Awake ()
		{
			this.textField.text = string.Empty;
		}
		
		public override void OnEnter ()
		{
			// A delay of exactly zero skips the silent phase and starts the countdown on the first
			// update.
			this.isInTimer = this.delay.Value == 0f;
			this.startTime = FsmTime.RealtimeSinceStartup;
			// The first phase lasts the delay when it is positive, otherwise the full counter
			// length.
			this.timer = this.countingCounter = this.delay.Value > 0 ? this.delay.Value : this.counter.Value;
			this.textField.text = string.Empty;
		}
		
		public override void OnUpdate ()
		{
			// Time left in the current phase; for example a 3 s phase entered 1.2 s ago leaves
			// 1.8.
			this.timer = this.countingCounter - (FsmTime.RealtimeSinceStartup - this.startTime);
			if (this.isInTimer)
            {
				// Ceil rounds the time left up to whole seconds, so 1.8 s and 1.01 s both show
				// "2". The text is written before the end check below.
				this.textField.text = Mathf.Ceil(timer).ToString("0");
				// Ends on the first update where the time left is negative, not when it reaches
				// zero.
				if (this.timer < 0)
				{
					Fsm.Event(this.counterEnded);
					Finish();
				}
			}
            else if (this.timer <= 0)
            {
				// The delay is over. Restart the clock and begin the visible countdown from the
				// counter value.
				this.startTime = FsmTime.RealtimeSinceStartup;
				this.timer = this.countingCounter = this.counter.Value;
				this.isInTimer = true;
			}
		}
	}
}
