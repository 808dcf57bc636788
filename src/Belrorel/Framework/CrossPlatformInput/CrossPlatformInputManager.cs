using UnityEngine;

namespace Belrorel.Framework.CrossPlatformInput
{
    /// <summary>
    /// Input reading that is the same on every platform.
    /// </summary>
    public static class CrossPlatformInputManager
    {
        /// <summary>
        /// Value of a named input axis (-1 to 1).
        /// </summary>
        public static float GetAxis(string name)
        {
            return Input.GetAxis(name);
        }
    }
}
