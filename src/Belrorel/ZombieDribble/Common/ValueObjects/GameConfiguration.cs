using System;

namespace Belrorel.ZombieDribble.Common.ValueObjects
{
    /// <summary>
    /// The player's saved configuration and progress.
    /// </summary>
    [Serializable]
    public class GameConfiguration
    {
        public int highscore;
        public int totalSessions;
        public PlayerAttributes attributes = new PlayerAttributes();
        public bool soundMuted;
        public bool musicMuted;

        /// <summary>
        /// Control type, counted from 1.
        /// </summary>
        public int controlType = 1;

        public float sensibility = 0.5f;
    }

    /// <summary>
    /// The player's attributes and coins.
    /// </summary>
    [Serializable]
    public class PlayerAttributes
    {
        public int speed;
        public int protection;
        public int stamina;
        public int kick;
        public int coins;
    }
}
