/*
 * Base for dribble detectors. Subclasses call DribbleExecuted when they detect a dribble, which
 * adds stamina to the injected game session and sends an event to a listener FSM that Awake looks
 * up once by tag.
 */
using Adic;
using Belrorel.Framework.Behaviours.Core;
using Belrorel.ZombieDribble.Common.ValueObjects;
using UnityEngine;

namespace Belrorel.ZombieDribble.Game.Behaviours.Gameplay.Dribble
{
    /// <summary>
    /// Abstract implementatio of a dribble detector to be responsible to encapsulate logic to find a listener FSM to dispatch events, 
    /// increasing stamina and broadcasting global events whend a dribble occurs.
    /// </summary>
    public abstract class DribbleDetector : BaseBehaviour
    {
        #region Attributes

        [Tooltip("The tag for the listener FSM."), TagSelector, Header("FSM Listener")]
        public string listenerFsmTag;

        [Tooltip("Event name to be dispatched when the dribble occurs.")]
        public string listenerEventName = "Dribbled";

        [Tooltip("The amount of stamina charged when the dribble occurs."), Range(0.01f, 1f), Header("Stamina")]
        public float staminaCharge = 0.03f;

        [HideInInspector][Inject]
        public GameSession gameSession;

        private PlayMakerFSM listenerFsm;

        #endregion

        #region Events

        protected override void Awake()
        {
            base.Awake();

            // With an empty tag no listener is looked up, and DispatchListenerEvent then sends
            // nothing.
            if (!string.IsNullOrEmpty(this.listenerFsmTag))
            {
                // FindWithTag returns one object with the tag, so only that object's FSM receives
                // the events.
                this.listenerFsm = GameObject.FindWithTag(listenerFsmTag).GetComponent<PlayMakerFSM>();
            }
        }

        #endregion

        #region Behaviour

        protected void DribbleExecuted()
        {
            // Each dribble adds staminaCharge, which the inspector limits to 0.01–1, for example
            // 0.03 per dribble.
            this.gameSession.stamina += staminaCharge;
            DispatchListenerEvent();
        }

        private void DispatchListenerEvent()
        {
            if (this.listenerFsm == null)
                return;

            this.listenerFsm.SendEvent(this.listenerEventName);
        }

        #endregion
    }
}
