/*
 * Tests whether the session's coins cover the continue price and, when performBuy is set, spends
 * them and persists the new balance through the data service.
 */
using UnityEngine;
using Belrorel.Framework.FSM;
using Belrorel.ZombieDribble.Common.ValueObjects;
using Belrorel.Framework.Services.Abstractions;
using Adic;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("GameSession")]
	[Tooltip("Checks whether the it's possible to buy a continue.")]
	public class CheckBuyContinue : InjectedFsmStateAction
	{
		[RequiredField]
		[Tooltip("Game session object.")]
		public FsmObject session;
		[Tooltip("Event dispatched when the game is over.")]
		public FsmEvent isTrue;
		[Tooltip("Event dispatched when the game is not over.")]
		public FsmEvent isFalse;
		[Tooltip("Indicates whether the buy should be performed if coins are available.")]
		public bool performBuy = false;

		private GameSession gameSession;

		[Inject]
		public GameConfiguration configurations{get;set;}

		[Inject]
		public IDataService dataService{get;set;}

		public override void Reset()
		{
			session = null;
			isTrue = null;
			isFalse = null;
			performBuy = false;
		}
		
		public override void OnEnter()
		{
			gameSession = (GameSession)session.Value;

			// Equal counts as affordable, e.g. 100 coins against a price of 100 passes and leaves
			// 0.
			if(gameSession.coins >= gameSession.continuePrice)
			{
				if(performBuy)
				{
					gameSession.coins -= gameSession.continuePrice;
					// Copies the balance into the injected configuration before saving, so the
					// spend outlasts this session.
					configurations.attributes.coins = gameSession.coins;
					dataService.Save("gconf.dat", configurations);
				}

				// isTrue is sent whether or not the buy was performed.
				Fsm.Event(isTrue);
			}
			else
			{
				Fsm.Event(isFalse);
			}
		}
	}
}
