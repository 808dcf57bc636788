/*
 * Detects a dribble when two side StoreCollider checks both hold a collider whose PlayMakerFSM is
 * in an allowed state. Update then links the two FSMs to each other, grades the dribble by their
 * distance, sets an animator trigger, asks the camera follower to wait, optionally moves the
 * object to another layer for a while, and reports the dribble through the base class. A coroutine
 * samples the position periodically so that detection runs only while the object moves. A close
 * dribble raises a global stun flag for stunDuration.
 */
using System.Collections;
using System.Collections.Generic;
using Belrorel.Framework.Behaviours.Cameras;
using Belrorel.Framework.Behaviours.PhysicsBehaviours;
using UnityEngine;

namespace Belrorel.ZombieDribble.Game.Behaviours.Gameplay.Dribble
{
    /// <summary>
    /// Defines a component that detects dribble between FSM when the game object enters it's trigger.
    /// </summary>
    [AddComponentMenu("Game/Gameplay/Dribble/Dribble Tunnel Detector")]
    [RequireComponent(typeof(Animator))]
    public class DribbleTunnelDetector : DribbleDetector
    {
        #region Constants

        /// <summary>
        /// Names the method for Invoke, IsInvoking and CancelInvoke, so it has to match
        /// ResetDribbleLayer exactly.
        /// </summary>
        private const string RESET_DRIBBLE_METHOD_NAME = "ResetDribbleLayer";

        #endregion

        #region Attributes

        [Tooltip("Height for checking dribble."), Header("Dribble")]
        public Vector3 offset;

        [Tooltip("Maximum distance for a close dribble.")]
        public float distanceClose = 1.3f;

        [Tooltip("Maximum distance for a far dribble.")]
        public float distanceFar = 2.8f;

        [Tooltip("Dribble event name to be broadcasted when a close dribble occurs.")]
        public string dribbleCloseEventName = "DribbleClose";

        [Tooltip("Dribble event name to be broadcasted when a far dribble occurs.")]
        public string dribbleFarEventName = "DribbleFar";

        [Tooltip("Dribble event name to be broadcasted when a very far dribble occurs.")]
        public string dribbleVeryFarEventName = "DribbleVeryFar";

        [Tooltip("Target tag to check.")]
        public string targetTag;

        [Tooltip("State names when dribble can occur.")]
        public List<string> dribbleStateNames;

        [Tooltip("Delay to update game object position to check for movement (seconds)."), Header("Stopped checking")]
        public float updatePositionDelay = 0.25f;
        
        /// <summary>
        /// Compared with the squared displacement, so 0.1 needs a move of about 0.32 units since
        /// the last position sample.
        /// </summary>
        [Tooltip("The precision distance to be considered the game object is stopped.")]
        public float stoppedPrecision = 0.1f;
        
        [Tooltip("Left collider checking."), Header("Colliders")]
        public StoreCollider leftCollider;

        [Tooltip("Right collider checking.")]
        public StoreCollider rightCollider;

        [Tooltip("Name of the variable to fill with the enemies during dribble."),Header("FSM")]
        public string fsmVariableName;

        [Tooltip("Animator to receive events."), Header("Animations")]
        public Animator animator;

        [Tooltip("Camera handcam follower. Used to keep the zoom when dribbling."),Header("Notifications")]
        public HandcamFollow follower;

        [Tooltip("Olé close trigger parameter name.")]
        public string oleCloseTriggerName = "OleClose";

        [Tooltip("Olé far trigger parameter name.")]
        public string oleFarTriggerName = "OleFar";

        [Tooltip("Time to wait on the current camera zoom.")]
        public float waitOnCurrentZoom = 2f;

        [Tooltip("Layer to set the game object when dribbling."), Header("Layer changing"), LayerSelector]
        public int dribbleLayer;

        [Tooltip("Time to keep the game object in the dribble layer (seconds). If the time is 0, the layer is not changed.")]
        public float dribbleLayerTime;

        [Tooltip("FSM notification global variable name (bool)."),Header("Cause stun")]
        public string fsmStunVariableName = "PlayerCauseStun";

        [Tooltip("Duration to cause stun.")]
        public float stunDuration = 1f;

        protected Coroutine checker;
        /// <summary>
        /// Set by UpdateLastPosition every updatePositionDelay seconds; Update measures movement
        /// against it.
        /// </summary>
        protected Vector3 lastPosition;

        private HutongGames.PlayMaker.FsmBool fsmStunVariable;
        /// <summary>
        /// The layer saved by SetDribbleLayer and restored by ResetDribbleLayer.
        /// </summary>
        protected int defaultLayer;
        protected Coroutine lastPositionUpdater;
        protected Coroutine stunCoroutine;
        
        #endregion

        #region Events

        protected override void Awake()
        {
            base.Awake();

            if (this.fsmStunVariable == null)
            {
                // Looks up the global bool by name once; CauseStun and OnDisable write to it.
                fsmStunVariable = HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmBool(fsmStunVariableName);
            }
        }

        protected void OnEnable()
        {
            // Started on each enable and stopped in OnDisable, so enabling again does not leave an
            // earlier sampling loop running.
            this.lastPositionUpdater = StartCoroutine(UpdateLastPosition());
        }

        protected void OnDisable()
        {
            if(this.lastPositionUpdater != null)
            {
                StopCoroutine(this.lastPositionUpdater);
                this.lastPositionUpdater = null;
            }

            // A stun cut short by disabling would never clear the global flag, so the flag is
            // cleared here.
            if(this.stunCoroutine != null)
            {
                StopCoroutine(this.stunCoroutine);
                this.stunCoroutine = null;
                this.fsmStunVariable.Value = false;
            }

            // Restores the saved layer right away, so the object does not stay in the dribble
            // layer once the pending reset is cancelled.
            if (IsInvoking(RESET_DRIBBLE_METHOD_NAME))
            {
                CancelInvoke(RESET_DRIBBLE_METHOD_NAME);
                ResetDribbleLayer();
            }
        }

        protected void Update()
        {
            // lastPosition is refreshed only periodically, so this measures displacement over up
            // to updatePositionDelay seconds. Just after a refresh the displacement is small, so
            // frames there can be skipped.
            bool isMoving = (transform.position - lastPosition).sqrMagnitude > this.stoppedPrecision;

            // Skips the dribble checking while the character is stopped
            if (!isMoving)
                return;

            if(leftCollider.detectedCollider != null && rightCollider.detectedCollider != null)
            {

                PlayMakerFSM fsm1 = leftCollider.detectedCollider.GetComponent<PlayMakerFSM>();
                PlayMakerFSM fsm2 = rightCollider.detectedCollider.GetComponent<PlayMakerFSM>();

                if (fsm1 == null || fsm2 == null)
                    return;

                // Both objects must be in an allowed state. Each FSM's variable named
                // fsmVariableName is then set to the other object.
                if (dribbleStateNames.Contains(fsm1.ActiveStateName) && dribbleStateNames.Contains(fsm2.ActiveStateName))
                {
                    fsm1.FsmVariables.GetFsmGameObject(fsmVariableName).Value = fsm2.gameObject;
                    fsm2.FsmVariables.GetFsmGameObject(fsmVariableName).Value = fsm1.gameObject;

                    // Checks the distance between the dribblinb FSMs
                    float distance = Vector3.Distance(fsm1.GetComponent<Transform>().position, fsm2.GetComponent<Transform>().position);

                    // With the defaults, a distance of 2.0 is below 2.6 (1.3 × 2) and counts as
                    // close. A distance of 4.0 is below 5.6 (2.8 × 2) and counts as far. A
                    // distance of 6.0 counts as very far.
                    if (distance < this.distanceClose * 2f)
                    {
                        this.animator.SetTrigger(this.oleCloseTriggerName);

                        fsm1.SendEvent(this.dribbleCloseEventName);
                        fsm2.SendEvent(this.dribbleCloseEventName);

                        // Close dribble event is an offence and triggers stun on player
                        this.stunCoroutine = StartCoroutine(CauseStun());
                    }
                    else if(distance < this.distanceFar * 2f)
                    {
                        this.animator.SetTrigger(this.oleFarTriggerName);

                        fsm1.SendEvent(this.dribbleFarEventName);
                        fsm2.SendEvent(this.dribbleFarEventName);
                    }
                    else
                    {
                        this.animator.SetTrigger(this.oleFarTriggerName);

                        fsm1.SendEvent(this.dribbleVeryFarEventName);
                        fsm2.SendEvent(this.dribbleVeryFarEventName);
                    }

                    // Keeps the camera current zoom while player is dribbling
                    this.follower.WaitOnCurrentState(this.waitOnCurrentZoom);

                    SetDribbleLayer();

                    DribbleExecuted();
                    // Clearing both detected colliders keeps the same pair from counting again on
                    // the next frame until both side checks hold a collider again.
                    leftCollider.detectedCollider = rightCollider.detectedCollider = null;
                }
            }
        }

        #endregion

        #region Behaviour

        protected void SetDribbleLayer()
        {
            // A time of 0 turns the layer change off.
            if (this.dribbleLayerTime == 0)
                return;

            // While a reset is pending, the object is already in the dribble layer. Returning here
            // keeps defaultLayer from being overwritten with that layer, and the pending reset
            // keeps its original time.
            if (IsInvoking(RESET_DRIBBLE_METHOD_NAME))
                return;

            this.defaultLayer = gameObject.layer;
            gameObject.layer = this.dribbleLayer;

            Invoke(RESET_DRIBBLE_METHOD_NAME, this.dribbleLayerTime);
        }

        protected void ResetDribbleLayer()
        {
            gameObject.layer = this.defaultLayer;
        }

        protected IEnumerator UpdateLastPosition()
        {
            // Runs until OnDisable stops it.
            while (true)
            {
                lastPosition = transform.position;
                yield return new WaitForSeconds(updatePositionDelay);
            }
        }

        protected IEnumerator CauseStun()
        {
            // Sets the global flag for stunDuration seconds, then clears both the flag and the
            // handle, so OnDisable undoes only a stun still in progress.
            this.fsmStunVariable.Value = true;
            yield return new WaitForSeconds(this.stunDuration);
            this.fsmStunVariable.Value = false;
            this.stunCoroutine = null;
        }

        #endregion
    }
}
