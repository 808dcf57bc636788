using UnityEngine;
using UnityEngine.UI;

namespace Belrorel.Framework.Behaviours.UI
{
    /// <summary>
    /// A UI marker shown over its target, and hidden while it has none.
    /// </summary>
    [RequireComponent(typeof(Image))]
    [AddComponentMenu("Framework/UI/UI Follow Target")]
    public class UIFollowTarget : MonoBehaviour
    {
        [Tooltip("The followed transform.")]
        public Transform target;

        [Tooltip("Offset from the target.")]
        public Vector3 offset = new Vector3(0f, 0.5f, 0f);

        protected void LateUpdate()
        {
            GetComponent<Image>().enabled = target != null;

            if (target != null)
            {
                transform.position = target.position + offset;
            }
        }
    }
}
