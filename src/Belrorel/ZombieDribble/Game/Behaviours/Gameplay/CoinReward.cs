using Adic;
using Belrorel.Framework.Behaviours.Core;
using Belrorel.ZombieDribble.Common.ValueObjects;
using UnityEngine;

namespace Belrorel.ZombieDribble.Game.Behaviours.Gameplay
{
    /// <summary>
    /// Defines a object that represesnts a coin to be rewarded to the player when it touches it's trigger area.
    /// </summary>
    [AddComponentMenu("Game/Gameplay/Coin reward")]
    [RequireComponent(typeof(Collider))]
    public class CoinReward : BaseBehaviour
    {
        #region Attributes

        /// <summary>
        /// How much money the coin is worth.
        /// </summary>
        [Tooltip("How much money the coin is worth.")]
        public int value = 1;

        [Tooltip("FSM event to broadcast when the coin is collected.")]
        public string fsmEvent = "CoinCollected";

        [HideInInspector, Inject]
        public GameSession gameSession;

        #endregion

        #region Events

        protected void OnTriggerEnter(Collider other)
        {
            // Nothing here disables or destroys the coin, so every new entry by a Player-tagged
            // collider awards value again.
            if (other.CompareTag("Player"))
            {
                // Added directly to the injected session; gameSession must be injected before any
                // trigger event.
                this.gameSession.coins += this.value;

                PlayMakerFSM.BroadcastEvent(this.fsmEvent);
            }
        }

        #endregion
    }
}
