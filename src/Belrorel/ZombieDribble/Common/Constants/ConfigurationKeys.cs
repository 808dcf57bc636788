/*
 * Holds the configuration file name and the language option strings.
 */
namespace Belrorel.ZombieDribble.Common.Constants {
    public static class GameFileName {
        public const string CONFIGURATIONS = "gconf.dat";
    }

    public static class GameLanguage {
        /// <summary>
        /// Auto stands apart from the two named languages as its own selectable option.
        /// </summary>
        public const string AUTO = "Auto";
        public const string ENGLISH = "English";
        public const string PORTUGUESE = "Portuguese";
    }
}
