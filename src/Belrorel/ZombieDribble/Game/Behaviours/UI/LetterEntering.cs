using Belrorel.Framework.Behaviours.Core;
using Belrorel.Framework.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Belrorel.ZombieDribble.Game.Behaviours.UI
{
	/// <summary>
	/// Letter entering.
	/// </summary>
	[AddComponentMenu("Game/UI/Letter entering")]
	public class LetterEntering : BaseBehaviour
	{
		#region Inspector
		/// <summary>
		/// Label to display the letter.
		/// </summary>
		[Tooltip("Label to display the letter.")]
		public Text label;

		/// <summary>
		/// Next button.
		/// </summary>
		[Tooltip("Previous button.")]
		public Button buttonNext;

		/// <summary>
		/// Previous button.
		/// </summary>
		[Tooltip("Next button.")]
		public Button buttonPrevious;

		/// <summary>
		/// Available letters.
		/// </summary>
		[Tooltip("Available letters.")]
		public string letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
		#endregion

		#region Attributes
		/// <summary>
		/// Current letter index.
		/// </summary>
		protected int currentLetter;
		#endregion

		#region Behaviour methods
		protected override void Start()
		{
			base.Start();

			// Listeners are added once in Start. A second Start-like call would add duplicates.
			buttonNext.onClick.AddListener(NextLetter);
			buttonPrevious.onClick.AddListener(PreviousLetter);

			ResetLetters();
		}
		#endregion

		#region Methods
		/// <summary>
		/// Resets the first letter
		/// </summary>
		public void ResetLetters()
		{
			currentLetter = 0;
			// letters must not be empty, since index 0 is read directly.
			label.text = letters[currentLetter].ToString();
		}
		
		/// <summary>
		/// Indicates next letter.
		/// </summary>
		public void NextLetter()
		{
			// Wraps past the end to the first letter. With 26 letters, index 25 goes to 0.
			if (++currentLetter > letters.Length - 1)
			{
				currentLetter = 0;
			}

			label.text = letters[currentLetter].ToString();
		}

		/// <summary>
		/// Indicates previous letter.
		/// </summary>
		public void PreviousLetter()
		{
			// Wraps below the start to the last letter. With 26 letters, index 0 goes to 25.
			if (--currentLetter < 0)
			{
				currentLetter = letters.Length - 1;
			}
			
			label.text = letters[currentLetter].ToString();
		}
		#endregion
	}
}
