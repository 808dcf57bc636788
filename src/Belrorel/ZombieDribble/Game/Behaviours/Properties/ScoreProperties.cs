using System;
using UnityEngine;

namespace Belrorel.ZombieDribble.Game.Behaviours.Properties
{
	/// <summary>
	/// Score properties for enemies, obstacles...
	/// </summary>
	public class ScoreProperties : MonoBehaviour
	{
		/// <summary>
		/// Type of the score.
		/// </summary>
		public enum ScoreType
		{
			/// <summary>
			/// Unity serializes enum fields by value, so reordering or inserting members changes
			/// existing assets.
			/// </summary>
			Regular,
			Agitator
		}
		
		#region Inspector
		/// <summary>
		/// The type of the score.
		/// </summary>
		[Tooltip("The type of the score.")]
		public ScoreType scoreType;
		
		/// <summary>
		/// Total points the game object is worth it.
		/// </summary>
		[Tooltip("Total points the game object is worth it.")]
		public int points = 1;
		#endregion
	}
}
