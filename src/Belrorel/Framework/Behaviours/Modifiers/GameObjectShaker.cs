using UnityEngine;

namespace Belrorel.Framework.Behaviours.Modifiers
{
    /// <summary>
    /// Shakes this object around where it is for a time.
    /// </summary>
    [AddComponentMenu("Framework/Modifiers/Game Object Shaker")]
    public class GameObjectShaker : MonoBehaviour
    {
        [Tooltip("Largest distance of a shake (units).")]
        public float magnitude = 0.2f;

        private float shakeEnd;
        private Vector3 shakeOffset;

        /// <summary>
        /// Shakes the object for the duration (seconds).
        /// </summary>
        public void Shake(float duration)
        {
            shakeEnd = Time.time + duration;
        }

        protected void LateUpdate()
        {
            transform.localPosition -= shakeOffset;
            shakeOffset = Time.time < shakeEnd ? Random.insideUnitSphere * magnitude : Vector3.zero;
            transform.localPosition += shakeOffset;
        }
    }
}
