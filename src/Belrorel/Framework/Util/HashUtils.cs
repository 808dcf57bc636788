using System;

namespace Belrorel.Framework.Util
{
    public static class HashUtils
    {
        /// <summary>
        /// Creates a new globally unique identifier.
        /// </summary>
        public static string CreateGUID()
        {
            return Guid.NewGuid().ToString();
        }
    }
}
