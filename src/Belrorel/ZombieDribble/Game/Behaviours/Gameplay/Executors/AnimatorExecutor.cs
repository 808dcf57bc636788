using Belrorel.Framework.Behaviours.Core;
using Belrorel.Framework.Util;
using UnityEngine;

namespace Belrorel.ZombieDribble.Game.Behaviours.Gameplay.Executors
{
    /// <summary>
    /// Implementation of an executor that encapsulates behaviour to to play animations in a <c>Animator</c> component and checks
    /// whether the animator is on one of the allowed states.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public abstract class AnimatorExecutor : BaseBehaviour, IActionExecutor
    {
        #region Attributes

        /// <summary>
        /// Possible animation states in which the dash can be activated.
        /// </summary>
        [Tooltip("Possible animation states in which the dash can be activated.")]
        public string[] states;

        protected Animator animator;
        protected AnimatorStateChecker stateChecker;

        #endregion

        #region Events

        protected override void Awake()
        {
            base.Awake();
            this.animator = GetComponent<Animator>();
            // The checker is built once from states as they are at Awake, so later changes to the
            // array are not seen.
            this.stateChecker = new AnimatorStateChecker(this.animator, this.states);
        }

        #endregion

        #region Behaviour

        public abstract void Execute();

        public virtual void Cancel()
        {
        }

        public virtual bool CanExecute()
        {
            // Returns false before Awake has run.
            if (this.stateChecker == null)
                return false;

            return this.stateChecker.IsOnAnyState();
        }

        /// <summary>
        /// The base executor never reports itself as running; subclasses override this to keep
        /// time-based logic such as freestyle cancellation active.
        /// </summary>
        public virtual bool IsRunning()
        {
            return false;
        }

        #endregion
    }
}
