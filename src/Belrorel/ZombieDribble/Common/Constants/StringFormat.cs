/*
 * Date-time pattern for server timestamps, with a four-digit year, a 24-hour HH and seconds.
 */
namespace Belrorel.ZombieDribble.Common.Constants {
    public static class StringFormat {
        public const string SERVER_DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";
    }
}
