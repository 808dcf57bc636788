using Adic;
using Belrorel.Framework.Behaviours.Core;
using Belrorel.Framework.Services.Abstractions;
using Belrorel.ZombieDribble.Common.ValueObjects;
using UnityEngine;
using UnityEngine.UI;

namespace Belrorel.ZombieDribble.Game.Behaviours.UI
{
	/// <summary>
	/// Behaviour whose controls the wave dribble goal label.
	/// </summary>
	[AddComponentMenu("Game/UI/Set dribble goal text")]
	[RequireComponent(typeof(Text))]
	public class SetDribbleGoalText : BaseBehaviour
	{
		#region Inspector
		/// <summary>
		/// Localiztion key. Position 0 is the dribble quantity; 1 is dribble goal.
		/// </summary>
		[Tooltip("Localiztion key. Position 0 is the dribble quantity; 1 is dribble goal.")]
		public string localizationKey = "DribbleQuantityValue";
		#endregion

		#region Attributes
		/// <summary>
		/// Hold the text field reference.
		/// </summary>
		protected Text textField;
		#endregion

		#region Injections
		/// <summary>
		/// Hold the game session reference.
		/// </summary>
		[Inject, HideInInspector]
		public GameSession gameSession;

		/// <summary>
		/// Hold the localization reference.
		/// </summary>
		[HideInInspector, Inject]
		public ILocalization localization;
		#endregion

		#region Behaviour methods
		protected override void Awake()
		{
			base.Awake();

			// The Text component is guaranteed by RequireComponent and cached once.
			textField = GetComponent<Text>();
		}
		#endregion

		#region Methods
		/// <summary>
		/// Raises the spawned event.
		/// </summary>
		public void OnSpawned()
		{
			// The localized text is a format string: {0} gets the wave's dribbles and {1} its
			// goal. For example, "{0}/{1}" with 3 and 10 gives "3/10". It refreshes only when
			// OnSpawned is called.
			var text = localization.GetText(localizationKey);
			textField.text = string.Format(text, gameSession.wave.dribbles, gameSession.wave.dribbleGoal);
		}
		#endregion
	}
}
