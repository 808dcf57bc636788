/*
 * Closes a running game session: it stamps the final status, folds the session's coins, the
 * session count and any new highscore into the injected configuration, saves it, sends a Unity
 * Analytics custom event with the session figures, and reports score, dribble and freestyle totals
 * to leaderboards when the player is signed in.
 */
using UnityEngine;
using Belrorel.ZombieDribble.Common.ValueObjects;
using Belrorel.Framework.Services.Abstractions;
using Belrorel.Framework.FSM;
using Belrorel.ZombieDribble.Common.Services.Social;
using Belrorel.ZombieDribble.Common.Constants;
using Adic;
using System.Collections.Generic;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("GameSession")]
	[Tooltip("Ends the game session.")]
	public class EndGameSession : InjectedFsmStateAction
	{
		[RequiredField]
		[Tooltip("Game session object.")]
		public FsmObject session;
		[RequiredField]
		[Tooltip("End session status.")]
		public GameSession.GameStatus status;

		[Inject]
		public GameConfiguration configurations{get;set;}

		[Inject]
		public IDataService dataService{get;set;}

		[Inject]
		public ISocialService socialService{get;set;}

		public override void Reset()
		{
			session = null;
			status = GameSession.GameStatus.PlayerDead;
		}
		
		public override void OnEnter()
		{
			GameSession gameSession = (GameSession)session.Value;

			// Guarded on Playing, so re-entering the state after the session has ended saves,
			// counts and reports nothing again; the status is replaced first so later checks see
			// the game as over.
			if( gameSession.status == GameSession.GameStatus.Playing )
			{
				gameSession.status = status;
				configurations.totalSessions++;
				configurations.attributes.coins = gameSession.coins;

				// Strictly greater, as in CheckHighScore; a tie leaves the stored highscore and
				// the flag unchanged.
				if(gameSession.score > configurations.highscore)
				{
					configurations.highscore = gameSession.score;
					gameSession.hasAchievedHighScore = true;
				}

				// Saved before analytics and leaderboard reporting, so the local record is written
				// even when the player is not authenticated.
				dataService.Save("gconf.dat", configurations);

				string eventName = "gameOver";
				var parameters = new Dictionary<string, object>();

				// Dictionary.Add throws on a duplicate key, so each parameter name here must stay
				// unique.
				parameters.Add("gameOver", status.ToString());
				parameters.Add("score", gameSession.score);
				parameters.Add("waves", gameSession.wave.total);
				parameters.Add("days", gameSession.wave.days);
				parameters.Add("multiplier", gameSession.multiplier);
				parameters.Add("maxMultiplier", gameSession.maxMultiplier);
				parameters.Add("enemiesKilled", gameSession.enemiesKilled);
				parameters.Add("dribbles", gameSession.dribbleCounter);
				parameters.Add("freestyleCounter", gameSession.freestyleCounter);
				parameters.Add("enemySpeedFactor", gameSession.wave.enemySpeedMultiplier);
				parameters.Add("coins", gameSession.coins);
				parameters.Add("batteryCharge", gameSession.batteryCharge);
				parameters.Add("restarts", gameSession.restarts);

				UnityEngine.Analytics.Analytics.CustomEvent(eventName, parameters);

				if(socialService.isAuthenticated) 
				{
					// Each leaderboard receives its own counter; nothing is reported when the
					// social service is not authenticated.
					socialService.ReportScore(gameSession.score, LeaderboardID.HIGHSCORES);
					socialService.ReportScore(gameSession.dribbleCounter, LeaderboardID.DRIBBLES);
					socialService.ReportScore(gameSession.freestyleCounter, LeaderboardID.FREESTYLES);
				}
			}

			// Finishes in every case, including when the session had already ended.
			this.Finish();
		}
	}
}
