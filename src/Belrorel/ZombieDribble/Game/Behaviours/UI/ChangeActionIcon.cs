using System;
using System.Collections;
using Belrorel.Framework.Behaviours.Core;
using Belrorel.ZombieDribble.Game.Behaviours.Gameplay.Executors;
using UnityEngine;
using UnityEngine.UI;

namespace Belrorel.ZombieDribble.Game.Behaviours.UI
{
	/// <summary>
	/// Behaviour whose controls action icon changes.
	/// </summary>
	[AddComponentMenu("Game/UI/Change action icon")]
	public class ChangeActionIcon : BaseBehaviour
	{
		/// <summary>
		/// Action date to change icon.
		/// </summary>
		[System.Serializable]
		public class ActionData
		{
			/// <summary>
			/// Action executor.
			/// </summary>
			[Tooltip("Action executor.")]
			public AnimatorExecutor executor;

			/// <summary>
			/// Action sprite icon.
			/// </summary>
			[Tooltip("Action sprite icon.")]
			public Sprite icon;
		}

		#region Inspector
		/// <summary>
		/// Icon target.
		/// </summary>
		[Tooltip("Icon target.")]
		public Image target;

		/// <summary>
		/// Actions to check. The last one is the default action.
		/// </summary>
		[Tooltip("Actions to check. The last one is the default action.")]
		public ActionData[] actions;

		/// <summary>
		/// Interval to check the changing.
		/// </summary>
		[Tooltip("Interval to check the changing.")]
		public float interval = 0.25f;
		#endregion
		
		#region Behaviour methods
		protected void OnEnable()
		{
			StartCoroutine(CheckAction());
		}

		protected void OnDisable()
		{
			// This also stops any other coroutine started on this behaviour.
			StopAllCoroutines();
		}
		#endregion

		#region Methods
		protected IEnumerator CheckAction()
		{
			while (true)
			{
				// Order is priority: the first executor that can execute or is running wins. The
				// last entry is used as the fallback without consulting its executor. An empty
				// array leaves the icon unchanged.
				for (int i = 0; i < actions.Length; i++)
				{
					var action = actions[i];

					if (i == actions.Length - 1 || action.executor.CanExecute() || action.executor.IsRunning())
					{
						target.sprite = action.icon;
						break;
					}
				}

				// The icon lags state changes by up to interval seconds.
				yield return new WaitForSeconds(interval);
			}
		}
		#endregion
	}
}
