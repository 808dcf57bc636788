/*
 * Turns one pointer press into an action: a short, nearly still tap runs freestyle, a quick long
 * drag runs dash, and a long hold runs kick. OnPointerDown zeroes a shared counter and stores the
 * start position, Update advances the counter, and OnPointerUp stores the end position and calls
 * EvaluateAction. While no finger is down, the same counter times an idle freestyle and cancels it
 * at freestyleDelay.
 */
using Belrorel.Framework.Behaviours.Core;
using Belrorel.ZombieDribble.Game.Behaviours.Gameplay.Executors;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Belrorel.ZombieDribble.Game.Behaviours.Controllers
{
    /// <summary>
    /// Defines the actions triggered by user touches, calculating the time the user holds the button and also the swype area.
    /// </summary>
    [RequireComponent(typeof(ICanvasRaycastFilter))]
    public class ActionControl : BaseBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        #region Attributes

        #region Dash

        [Tooltip("Dash swype minimum magnitude."), Header("Dash")]
        public float dashSwypeMagnitude = 5000f;

        [Tooltip("Dash swype maximum pointer down duration.")]
        public float dashSwypeMaxDuration = 0.65f;

        #endregion

        #region Kick

        [Tooltip("Kick maximum pointer down duration."), Header("Kick")]
        public float kickMinDuration = 0.7f;

        #endregion

        #region Freestyle

        [Tooltip("Freestyle pointer down maximum duration."), Header("Freestyle")]
        public float freestyleMaxDuration = 0.5f;

        [Tooltip("Maximum delay without detecting any tap.")]
        public float freestyleDelay = 0.5f;

        #endregion

        #region Executors

        [Tooltip("Dash executor component."), Header("Executors")]
        public DashExecutor dashExecutor;

        [Tooltip("Freestyle executor component.")]
        public FreestyleExecutor freestyleExecutor;

        [Tooltip("Kick executor component.")]
        public KickExecutor kickExecutor;

        #endregion

        #region Debug

        [Tooltip("Indicates whether console logging should be enabled."), Header("Debug")]
        public bool debugEnabled;

        #endregion

        #region Inner members

        private bool isPointerDown;
        private float counter;
        private Vector2 pointerDownPosition;
        private Vector2 pointerUpPosition;

        #endregion

        #endregion

        #region Events

        protected override void Awake()
        {
            base.Awake();

            // Checks the order freestyle < dash < kick that EvaluateAction's branches depend on.
            // It only logs, and it logs at most one message because the second test runs only when
            // the first passes.
            if (freestyleMaxDuration >= this.dashSwypeMaxDuration || this.freestyleMaxDuration >= kickMinDuration)
            {
                Debug.LogError("Freestyle duration should always be lesser than dash and kick duration");
            }
            else if (dashSwypeMaxDuration >= kickMinDuration)
            {
                Debug.LogError("Dash swype duration should always be lesser than kick duration");
            }
        }

        protected void Update()
        {
            if(isPointerDown)
            {
                counter += Time.deltaTime;

                if (this.counter >= this.kickMinDuration && !this.kickExecutor.charged)
                {
                    this.kickExecutor.charged = true;
                }
            }

            // The same counter is reused here to time freestyle inactivity while no finger is down;
            // OnPointerDown resets it to zero, so each new tap restarts the freestyle window.
            else if(this.freestyleExecutor.IsRunning())
            {
                counter += Time.deltaTime;

                if(this.counter >= this.freestyleDelay)
                {
                    this.freestyleExecutor.Cancel();
                    Debug.Log("Cancel freestyle by time");
                }
            }
        }

        public void OnPointerDown(PointerEventData data)
        {
            this.counter = 0f;
            this.pointerDownPosition = data.position;

            this.isPointerDown = true;
        }

        public void OnPointerUp(PointerEventData data)
        {
            this.isPointerDown = false;
            this.pointerUpPosition = data.position;

            EvaluateAction();
        }

        #endregion

        #region Behaviour

        protected void EvaluateAction()
        {
            float magnitude = (pointerDownPosition - pointerUpPosition).sqrMagnitude;

            if (debugEnabled)
                Debug.LogFormat("OnPointerUp - Counter: {0} / Magnitude: {1}", counter, magnitude);

            // With the defaults, a 0.3 s hold with a 20 px drag (squared 400) goes here. A 0.6 s
            // hold with an 80 px drag (6400) skips this, cancels freestyle and dashes, since 0.6 ≤
            // 0.65. A 0.68 s hold with no drag runs neither dash nor kick and clears the charge.
            if (counter <= this.freestyleMaxDuration && magnitude < dashSwypeMagnitude)
            {
                if (this.freestyleExecutor.CanExecute())
                {
                    this.freestyleExecutor.Execute();
                }
                
                // Restarting the counter starts the idle window that Update uses to cancel
                // freestyle if no new tap comes within freestyleDelay.
                counter = 0f;
                return;
            }

            freestyleExecutor.Cancel();
            Debug.Log("Cancel freestyle by evaluation");

            // If the dash cannot execute, control falls to the kick test. With the default
            // durations a dash-length hold is below kickMinDuration, so that case ends in the else
            // branch.
            if (counter <= dashSwypeMaxDuration && magnitude >= dashSwypeMagnitude && dashExecutor.CanExecute())
            {
                dashExecutor.Execute();
            }
            else if (counter >= kickMinDuration && kickExecutor.CanExecute())
            {
                kickExecutor.Execute();
            }
            else
            {
                kickExecutor.charged = false;
            }
        }

        #endregion
    }
}
