using HutongGames.PlayMaker;
using UnityEngine;

namespace Belrorel.Framework.FSM
{
    /// <summary>
    /// FSM action that works on a component of a game object.
    /// </summary>
    /// <typeparam name="T">Type of the component.</typeparam>
    public abstract class ComponentFsmStateAction<T> : FsmStateAction where T : Component
    {
        /// <summary>
        /// The component found by SetComponent, or null when the object has none.
        /// </summary>
        protected T component;

        /// <summary>
        /// Finds the component on the owner or on the object the owner default names.
        /// </summary>
        /// <param name="owner">Owner default of the action.</param>
        protected void SetComponent(FsmOwnerDefault owner)
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(owner);
            component = go == null ? null : go.GetComponent<T>();
        }
    }
}
