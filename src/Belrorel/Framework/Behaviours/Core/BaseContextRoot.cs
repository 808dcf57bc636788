using Adic;
using Adic.Cache;

namespace Belrorel.Framework.Behaviours.Core
{
    /// <summary>
    /// Base of the scenes' context roots. It prepares the reflection cache that the containers of the scene share.
    /// </summary>
    public abstract class BaseContextRoot : ContextRoot
    {
        /// <summary>
        /// Reflection cache shared by the containers of this root.
        /// </summary>
        protected ReflectionCache reflectionCache;

        public override void SetupContainers()
        {
            reflectionCache = new ReflectionCache();
        }
    }
}
