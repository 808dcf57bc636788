using Adic;
using Belrorel.Framework.Behaviours.Core;
using Belrorel.ZombieDribble.Common.ValueObjects;
using UnityEngine;

namespace Belrorel.ZombieDribble.Game.Behaviours.Gameplay
{
    /// <summary>
    /// Adds specified charge to the battery of the game session when this component trigger detects the player's entering.
    /// </summary>
    [AddComponentMenu("Game/Gameplay/Battery Charger")]
    [RequireComponent(typeof(Collider))]
    public class BatteryCharger : BaseBehaviour
    {
        [Tooltip("The amount to charge the battery (seconds).")]
        public float charge = 1f;

        [Tooltip("FSM event to broadcast when the battery is charged.")]
        public string fsmEvent = "BatteryCharge";

        [Inject, HideInInspector]
        public GameSession gameSession;

        protected void OnTriggerEnter(Collider other)
        {
            // Fires on each entry of a Player-tagged collider; nothing here disables the charger,
            // so re-entering charges again.
            if (other.CompareTag("Player"))
            {
                // Charge is measured in seconds of battery, and no upper cap is applied here.
                this.gameSession.batteryCurrent += this.charge;
                PlayMakerFSM.BroadcastEvent(this.fsmEvent);
            }
        }
    }
}
