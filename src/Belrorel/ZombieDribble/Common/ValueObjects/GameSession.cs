using System;
using UnityEngine;

namespace Belrorel.ZombieDribble.Common.ValueObjects
{
    /// <summary>
    /// State of the play in course, shared by the FSMs and the behaviours of the game scene.
    /// </summary>
    public class GameSession : ScriptableObject
    {
        /// <summary>
        /// Status of the session. Any status but Playing means the game is over.
        /// </summary>
        public enum GameStatus
        {
            Playing,
            PlayerDead,
            BatteryEmpty,
            NotAchievedGoal
        }

        public string sessionId;

        /// <summary>
        /// A session is not Playing until StartGameSession starts it.
        /// </summary>
        public GameStatus status = GameStatus.PlayerDead;

        public int score;
        public int multiplier;
        public int maxMultiplier;
        public float stamina = 1f;
        public int coins;
        public int continuePrice;
        public int restarts;
        public bool hasAchievedHighScore;

        /// <summary>
        /// Battery charge of the session and what is left of it (seconds).
        /// </summary>
        public float batteryCharge;
        public float batteryCurrent;

        public int dribbleCounter;
        public int freestyleCounter;
        public int enemiesKilled;

        /// <summary>
        /// The current wave.
        /// </summary>
        public WaveData wave = new WaveData();

        /// <summary>
        /// Clears the statistics of a finished play, so a fresh one starts from zero with full stamina.
        /// </summary>
        public void ResetStatistics()
        {
            score = 0;
            multiplier = 0;
            maxMultiplier = 0;
            stamina = 1f;
            restarts = 0;
            hasAchievedHighScore = false;
            dribbleCounter = 0;
            freestyleCounter = 0;
            enemiesKilled = 0;
            wave = new WaveData();
        }
    }

    /// <summary>
    /// Numbers, goals and spawning settings of the current wave.
    /// </summary>
    [Serializable]
    public class WaveData
    {
        public int total;
        public int days;
        public int scoreMultiplier = 1;
        public float multiplier = 1f;
        public float enemySpeedMultiplier = 1f;
        public int enemiesMinPerSpawn = 1;
        public int enemiesMaxPerSpawn = 1;
        public int enemiesLimit = 1;
        public float spawnInterval = 5f;
        public int dribbles;
        public int dribbleGoal;
        public int freestyles;
        public int freestyleGoal;
        public bool hasAchievedGoal;
    }
}
