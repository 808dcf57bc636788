using Adic;
using Belrorel.Framework.Behaviours.Core;
using Belrorel.ZombieDribble.Common.ValueObjects;
using UnityEngine;
using UnityEngine.UI;

namespace Belrorel.ZombieDribble.Game.Behaviours.UI
{
	/// <summary>
	/// Controll the displaying of stamina slider
	/// </summary>
	[RequireComponent(typeof(Slider))]
	[AddComponentMenu("Game/UI/Stamina slider")]
	public class StaminaSlider : BaseBehaviour
	{
		#region Inspector
		/// <summary>
		/// Animator to set the current stamina value.
		/// </summary>
		[Tooltip("Animator to set the current stamina value.")]
		public Animator animator;

		/// <summary>
		/// Speed to fill the slider.
		/// </summary>
		[Tooltip("Speed to fill the slider.")]
		public float speed = 10f;

		/// <summary>
		/// Animator parameter name.
		/// </summary>
		[Tooltip("Animator parameter name.")]
		public string animatorParameter = "Value";
		#endregion
		
		#region Injections
		/// <summary>
		/// The game session.
		/// </summary>
		[Inject, HideInInspector]
		public GameSession gameSession;
		#endregion

		#region Attributes
		/// <summary>
		/// The slider field.
		/// </summary>
		protected Slider slider;
		#endregion
		
		#region Behaviour methods
		protected override void Awake()
		{
			base.Awake();
			slider = GetComponent<Slider>();
		}

		protected void Update()
		{
			// Eases toward stamina rather than jumping to it. At speed 10 and 60 fps, t ≈ 0.17, so
			// about a sixth of the gap closes each frame. If t reaches 1 it snaps.
			slider.value = Mathf.Lerp(slider.value, gameSession.stamina, Time.deltaTime * speed);

			if (animator != null)
			{
				// The animator gets the smoothed slider value, not the raw stamina.
				animator.SetFloat(animatorParameter, slider.value);
			}
		}
		#endregion
	}
}
