using Belrorel.Framework.Behaviours.Core;
using UnityEngine;

namespace Belrorel.ZombieDribble.Game.Behaviours.Controllers
{
    /// <summary>
    /// A third-person character moved through its animator root motion and rigidbody.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(CapsuleCollider))]
    [RequireComponent(typeof(Rigidbody))]
    public class ThirdPersonCharacter : BaseBehaviour
    {
        #region Attributes

        [Tooltip("Turn speed when moving.")]
        public float turnSpeed = 360.0f;

        [Tooltip("Movement speed multiplier.")]
        public float moveSpeedMultiplier = 1f;

        [Tooltip("Animation speed multiplier.")]
        public float animSpeedMultiplier = 1f;

        [Tooltip("Indicates whether rotations are eanbled.")]
        public bool rotationEnabled = true;

        // Components
        protected Rigidbody rigidbody;
        protected Animator animator;

        // Animator attributes
        protected float turnAmount; // Set the amount that the character will turn by during movement.
        protected float forwardAmount;

        #endregion

        #region Events

        protected override void Awake()
        {
            base.Awake();
            this.animator = GetComponent<Animator>();
            this.rigidbody = GetComponent<Rigidbody>();

            // All rotation axes are frozen so physics never tips or spins the body; yaw changes
            // only through transform.Rotate in ApplyExtraTurnRotation.
            this.rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
        }

        #endregion

        #region Behaviour

        /// <summary>
        /// Moves the character using the given move vector.
        /// </summary>
        /// <param name="move">The move vector to be used to move the character.</param>
        public void Move(Vector3 move)
        {
            // Converts the world-space input into local space, so z is forward and x is sideways
            // relative to the character.
            move = transform.InverseTransformDirection(move);

            if (rotationEnabled)
            {
                // Signed angle in radians between facing and input. Example: input straight to the
                // right gives about 1.57, straight behind gives about 3.14.
                this.turnAmount = Mathf.Atan2(move.x, move.z);
            }
            else
            {
                this.turnAmount = 0f;
            }

            // Any nonzero forward component, even a backward one, gives full forward speed; the
            // animator only ever sees 0 or 1.
            this.forwardAmount = move.z != 0 ? 1f : 0f; // Checks whether the character should move forward.

            ApplyExtraTurnRotation();

            this.UpdateAnimator(move);
        }

        protected void UpdateAnimator(Vector3 move)
        {
            this.animator.SetFloat("Forward", this.forwardAmount); // Updates the animation.
            // The 0.1 damp time smooths Turn across frames instead of snapping it.
            this.animator.SetFloat("Turn", this.turnAmount, 0.1f, Time.deltaTime);
            this.animator.speed = animSpeedMultiplier;            
        }

        // Helper method to add extra rotation to the character.
        protected void ApplyExtraTurnRotation()
        {
            // turnSpeed is in degrees per second per radian. Example: turnAmount 1.57 at 360 gives
            // about 565 degrees per second.
            transform.Rotate(0, this.turnAmount * this.turnSpeed * Time.deltaTime, 0);
        }
        
        /// <summary>
        /// Callback for processing animation movements for modifying root motion.
        /// </summary>
        public void OnAnimatorMove()
        {
            // Guards the division below, since deltaTime is zero while the game is paused.
            if (Time.deltaTime > 0f) // Check to see if the delta time in the frame is greater than zero.
            {
                // Calculates the velocity vector.
                Vector3 velocity = animator.deltaPosition * moveSpeedMultiplier / Time.deltaTime;
                // Keeps the rigidbody's own vertical speed so gravity and falling still apply;
                // only horizontal motion comes from root motion.
                velocity.y = this.rigidbody.velocity.y;

                this.rigidbody.velocity = velocity;
            }
        }

        #endregion
    }
}
