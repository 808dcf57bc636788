/*
 * Remembers the last collider with the watched tag to enter this object's trigger, and forgets it
 * when that same collider exits.
 */
using UnityEngine;

namespace Belrorel.Framework.Behaviours.PhysicsBehaviours
{
    /// <summary>
    /// Keeps the collider of the watched tag that is inside this trigger, until it leaves.
    /// </summary>
    [RequireComponent(typeof(Collider))]
    [AddComponentMenu("Framework/Physics/Store Collider")]
    public class StoreCollider : MonoBehaviour
    {
        /// <summary>
        /// Checked with CompareTag against each collider that enters.
        /// </summary>
        [Tooltip("Tag of the colliders to keep."), TagSelector]
        public string targetTag;

        [Tooltip("The collider inside the trigger, if any.")]
        public Collider detectedCollider;

        /// <summary>
        /// A later matching collider replaces the kept one, so only one is held at a time.
        /// </summary>
        protected void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag(targetTag))
            {
                detectedCollider = other;
            }
        }

        /// <summary>
        /// Only the kept collider clears the field; if two matching colliders entered and the later
        /// one leaves, the field is null while the first is still inside.
        /// </summary>
        protected void OnTriggerExit(Collider other)
        {
            if (other == detectedCollider)
            {
                detectedCollider = null;
            }
        }
    }
}
