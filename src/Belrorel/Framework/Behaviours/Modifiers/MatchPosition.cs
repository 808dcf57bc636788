using UnityEngine;

namespace Belrorel.Framework.Behaviours.Modifiers
{
    /// <summary>
    /// Keeps this object at the position of a target while enabled.
    /// </summary>
    [AddComponentMenu("Framework/Modifiers/Match Position")]
    public class MatchPosition : MonoBehaviour
    {
        [Tooltip("The target to match.")]
        public Transform target;

        protected void LateUpdate()
        {
            transform.position = target.position;
        }
    }
}
