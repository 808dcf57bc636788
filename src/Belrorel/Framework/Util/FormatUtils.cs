using System.Globalization;

namespace Belrorel.Framework.Util
{
    public static class FormatUtils
    {
        /// <summary>
        /// Formats a number with its signal: 5 gives "+5", -5 gives "-5" and 0 gives "0".
        /// </summary>
        public static string NumberWithSignal(int value)
        {
            return value.ToString("+0;-0;0", CultureInfo.InvariantCulture);
        }
    }
}
