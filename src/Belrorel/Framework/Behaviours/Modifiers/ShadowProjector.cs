using UnityEngine;

namespace Belrorel.Framework.Behaviours.Modifiers
{
    /// <summary>
    /// Projects the shadow of this object on the ground below it. The shadow shows only while this is enabled.
    /// </summary>
    [AddComponentMenu("Framework/Modifiers/Shadow Projector")]
    public class ShadowProjector : MonoBehaviour
    {
        [Tooltip("The shadow object.")]
        public Transform shadow;

        [Tooltip("Height of the ground.")]
        public float groundHeight;

        protected void Awake()
        {
            // Awake runs even while this is disabled, so a projector disabled before it woke hides its shadow too.
            shadow.gameObject.SetActive(enabled);
        }

        protected void OnEnable()
        {
            shadow.gameObject.SetActive(true);
        }

        protected void OnDisable()
        {
            shadow.gameObject.SetActive(false);
        }

        protected void LateUpdate()
        {
            Vector3 position = transform.position;
            shadow.position = new Vector3(position.x, groundHeight, position.z);
        }
    }
}
