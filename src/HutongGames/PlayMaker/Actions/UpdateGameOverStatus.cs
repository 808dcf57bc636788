/*
 * Explains why the game ended by mapping the session status to a localized, upper-cased message
 * and a matching illustration. Its three known outcomes are player dead, goal not achieved and
 * battery empty. All three illustrations are hidden first, so at most one stays visible
 * afterwards. Any other status clears the text and leaves every illustration hidden. The message
 * keys are optional fields whose defaults are set in Reset.
 */
using UnityEngine;
using UnityEngine.UI;
using Belrorel.Framework.Localization.Readers.Plist;
using Belrorel.ZombieDribble.Common.ValueObjects;
using Belrorel.Framework.FSM;
using Adic;
using Belrorel.Framework.Services.Abstractions;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Update status of the game.
	/// </summary>
	[ActionCategory("UI")]
	[Tooltip("Updates the game over status text on the screen.")]
	public class UpdateGameOverStatus : InjectedFsmStateAction 
    {
        [Inject]
        public ILocalization localization { get; set; }
		
		[RequiredField]
		[UIHint(UIHint.FsmObject)]
		[Tooltip("Game session object.")]
		public FsmObject session;
	
		[RequiredField]
		[Tooltip("The text field to display the status.")]
		public Text textField;
		
		[Tooltip("The key for the status PlayerDead")]
		public string statusPlayerDeadKey;
		
		[Tooltip("The key for the status NotAchievedGoal.")]
		public string statusNotAchievedGoalKey;
		
		[Tooltip("The key for the status BatteryEmpty.")]
		public string statusBatteryEmptyKey;
		
		/// <summary>
		/// All three illustrations are required, because OnEnter calls SetActive on each of them
		/// every time.
		/// </summary>
		[RequiredField]
		[Tooltip("Player dead illustration.")]
		public GameObject imagePlayerDead;
		
		[RequiredField]
		[Tooltip("Not achieved goal illustration.")]
		public GameObject imageNotAchievedGoal;
		
		[RequiredField]
		[Tooltip("Battery empty illustration.")]
		public GameObject imageBatteryEmpty;
		
		public override void Reset ()
		{
			this.session = null;
			this.textField = null;
			this.statusPlayerDeadKey = "GameOverPlayerDead";
			this.statusNotAchievedGoalKey = "GameOverNotAchievedGoal";
			this.statusBatteryEmptyKey = "GameOverBatteryEmpty";
			this.imagePlayerDead = null;
			this.imageNotAchievedGoal = null;
			this.imageBatteryEmpty = null;
		}
		
		public override void OnEnter ()
		{
			GameSession session = (GameSession)this.session.Value;

			// by default hide all
			this.imagePlayerDead.SetActive(false);
			this.imageNotAchievedGoal.SetActive(false);
			this.imageBatteryEmpty.SetActive(false);
			
			// Exactly one branch runs, and each known outcome both sets its text and re-enables
			// its own illustration.
			switch (session.status) {
			case GameSession.GameStatus.PlayerDead:
				this.textField.text = this.localization.GetText(this.statusPlayerDeadKey).ToUpper();
				this.imagePlayerDead.SetActive(true);
				break;
			case GameSession.GameStatus.NotAchievedGoal:
				this.textField.text = this.localization.GetText(this.statusNotAchievedGoalKey).ToUpper();
				this.imageNotAchievedGoal.SetActive(true);
				break;
			case GameSession.GameStatus.BatteryEmpty:
				this.textField.text = this.localization.GetText(this.statusBatteryEmptyKey).ToUpper();
				this.imageBatteryEmpty.SetActive(true);
				break;
			// Any other status, such as Playing, clears the message and shows no illustration.
			default:
				this.textField.text = string.Empty;
				break;
			}
            
            Finish();
		}
	}
}
