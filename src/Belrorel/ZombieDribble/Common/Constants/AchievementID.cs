/*
 * Maps readable achievement names to string IDs of the form "achievementNN", numbered 01 to 20 in
 * declaration order, so callers never spell the raw ID.
 */
namespace Belrorel.ZombieDribble.Common.Constants {
    /// <summary>
    /// These are compile-time const values, so they are copied into calling assemblies at build
    /// time; changing one means rebuilding those callers.
    /// </summary>
    public static class AchievementID {
        public const string OPENING_VIEW = "achievement01";
        public const string SURVIVED_1_DAY = "achievement02";
        public const string SURVIVED_2_DAYS = "achievement03";
        public const string SURVIVED_4_DAYS = "achievement04";
        public const string FIRST_OLE = "achievement05";
        public const string OLES_MATCH_25 = "achievement06";
        public const string OLES_MATCH_50 = "achievement07";
        public const string OLES_MATCH_100 = "achievement08";
        public const string OLES_FIRST_DAY_3_TIMES = "achievement09";
        public const string OLES_TUNNEL_100 = "achievement10";
        public const string OLES_TUNNEL_300 = "achievement11";
        public const string OLES_TUNNEL_500 = "achievement12";
        public const string OLES_SPIN_100 = "achievement13";
        public const string OLES_SPIN_300 = "achievement14";
        public const string OLES_SPIN_500 = "achievement15";
        /// <summary>
        /// The kick-up milestones sit between the spin and total-ole groups, so the numeric suffix
        /// does not group the IDs by kind.
        /// </summary>
        public const string KICK_UPS_250 = "achievement16";
        public const string KICK_UPS_500 = "achievement17";
        public const string KICK_UPS_1000 = "achievement18";
        public const string OLES_1000 = "achievement19";
        public const string OLES_2000 = "achievement20";
    }
}
