using UnityEngine;

namespace Belrorel.Framework.Behaviours.References
{
    /// <summary>
    /// Keeps the renderers of an object, for scripts that check what is drawn.
    /// </summary>
    [AddComponentMenu("Framework/References/Renderers Reference")]
    public class RenderersReference : MonoBehaviour
    {
        [Tooltip("Renderers of the object.")]
        public Renderer[] renderers;
    }
}
