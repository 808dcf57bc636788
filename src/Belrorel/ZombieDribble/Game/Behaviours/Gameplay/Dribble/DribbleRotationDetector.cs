using UnityEngine;

namespace Belrorel.ZombieDribble.Game.Behaviours.Gameplay.Dribble
{
    /// <summary>
    /// Behaviour to controll a rotation movement used to dribble and stun in the tunnel of the airport.
    /// </summary>
    [RequireComponent(typeof(Collider))]
    [AddComponentMenu("Game/Gameplay/Dribble/Dribble Rotation Dectector")]
    public class DribbleRotationDetector : DribbleDetector
    {
        #region Inner types

        protected enum RotationDirection
        {
            Unknown,
            Clockwise,
            Anticlockwise
        }

        #endregion

        #region Attributes

        /// <summary>
        /// Target rotation to dispatch the event.
        /// </summary>
        [Tooltip("Target rotation to dispatch the event.")]
        public float targetRotation = 360f;

        /// <summary>
        /// Timer to reset the rotation.
        /// </summary>
        [Tooltip("Timer to reset the rotation.")]
        public float resetTimer = 3f;

        /// <summary>
        /// The tag to check for triggering.
        /// </summary>
        [TagSelector, Tooltip("The tag to check for triggering."), Header("Dribble")]
        public string otherTag;

        /// <summary>
        /// Range boolean parameter name.
        /// </summary>
        [Tooltip("Range boolean parameter name.")]
        public string rangeParameter = "Close";
        
        /// <summary>
        /// Event's name to be dispatched when the rotation is clockwise.
        /// </summary>
        [Tooltip("Event's name to be dispatched when the rotation is clockwise.")]
        public string clockwiseEvent = "DribbleDizzyClockwise";

        /// <summary>
        /// Event's name to be dispatched when the angle is is anticlockwise.
        /// </summary>
        [Tooltip("Event's name to be dispatched when the angle is is anticlockwise.")]
        public string anticlockwiseEvent = "DribbleDizzyAnticlockwise";

        /// <summary>
        /// Animator reference.
        /// </summary>
        [Tooltip("Animator reference."), Header("Animator")]
        public Animator animator;

        /// <summary>
        /// Target FSM.
        /// </summary>
        [Tooltip("Target FSM."), Header("FSM Events")]
        public PlayMakerFSM fsm;

        private bool isOnRange;
        private RotationDirection direction;
        private RotationDirection lastDirection;
        private float lastRotation;
        private float totalRotation;
        private float timer;

        #endregion

        #region Events

        protected override void Awake()
        {
            base.Awake();
            
            // Forced to a trigger so the OnTrigger callbacks fire no matter how the collider was
            // set up.
            GetComponent<Collider>().isTrigger = true;
        }

        protected void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag(otherTag))
            {
                if (this.animator != null)
                {
                    this.animator.SetBool(this.rangeParameter, true);
                }

                this.isOnRange = true;
                // -1 marks that no angle has been seen yet; the first frame's jump from it is over
                // 10 degrees, so it is not counted.
                this.lastRotation = -1;
                this.direction = lastDirection = RotationDirection.Unknown;
                this.totalRotation = 0f;
                this.timer = 0f;
            }
        }

        protected void OnTriggerStay(Collider other)
        {
            if(isOnRange && other.CompareTag(otherTag))
            {
                this.timer += Time.deltaTime;

                // Progress is discarded every resetTimer seconds, so targetRotation must be
                // reached within that window.
                if(this.timer > this.resetTimer)
                {
                    this.totalRotation = 0f;
                    this.timer = 0f;
                }

                // The Y angle.
                float rotation = transform.rotation.eulerAngles.y;

                // The difference is wrapped into 0–360. Example: going from 350 to 5 gives -345,
                // then 15, which counts as clockwise.
                float rotationDiff = transform.rotation.eulerAngles.y - lastRotation;

                if(rotationDiff < 0)
                {
                    rotationDiff += 360;
                }

                if (rotationDiff > 0 && rotationDiff <= 180)
                {
                    direction = RotationDirection.Clockwise;
                }
                else if(rotationDiff > 180 && rotationDiff <= 360)
                {
                    direction = RotationDirection.Anticlockwise;
                }

                // Reversing direction restarts the accumulated rotation, so only a continuous spin
                // one way reaches the target.
                if (this.lastDirection != direction)
                {
                    this.lastDirection = direction;
                    this.totalRotation = 0f;
                }

                // Per-frame steps of 10 degrees or more are ignored, which also drops the 0/360
                // wrap frame. Fast spins may therefore never accumulate.
                float totalDiff = Mathf.Abs(rotation - lastRotation);
                if(totalDiff < 10)
                {
                    this.totalRotation += totalDiff;
                }

                this.lastRotation = transform.rotation.eulerAngles.y;

                if (this.totalRotation >= this.targetRotation)
                {
                    // Stops detection after firing once; it is rearmed only by a new
                    // OnTriggerEnter.
                    this.isOnRange = false;

                    if (direction == RotationDirection.Clockwise)
                    {
                        fsm.SendEvent(this.clockwiseEvent);
                    }
                    else
                    {
                        fsm.SendEvent(this.anticlockwiseEvent);
                    }

                    DribbleExecuted();
                }
            }
        }

        protected void OnTriggerExit(Collider other)
        {
            if(other.CompareTag(otherTag) && this.animator != null)
            {
                this.animator.SetBool(this.rangeParameter, false);
            }

            // Only an exit by a tagged collider disarms detection. An exit by another collider leaves
            // it as it was.
            isOnRange = isOnRange && !other.CompareTag(otherTag);
        }

        #endregion
    }
}
