using Adic;
using UnityEngine;

namespace Belrorel.Framework.Behaviours.Core
{
    /// <summary>
    /// Base of the game's behaviours. It is injected from the containers of the scene's context root when it
    /// wakes, so every [Inject] member is set before the behaviour's own Awake goes on.
    /// </summary>
    public class BaseBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
            this.Inject();
        }

        /// <summary>
        /// Start hook, so that behaviours can extend it and call the base.
        /// </summary>
        protected virtual void Start()
        {
        }
    }
}
