using UnityEngine;

namespace Belrorel.Framework.Util
{
    /// <summary>
    /// Checks whether an animator is on any of a set of states.
    /// </summary>
    public class AnimatorStateChecker
    {
        private readonly Animator animator;
        private readonly string[] states;

        public AnimatorStateChecker(Animator animator, string[] states)
        {
            this.animator = animator;
            this.states = states ?? new string[0];
        }

        /// <summary>
        /// Indicates whether the current state of the base layer is one of the states.
        /// </summary>
        public bool IsOnAnyState()
        {
            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);

            for (int i = 0; i < states.Length; i++)
            {
                if (info.IsName(states[i]))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
