/*
 * Runs the game session's PlayMaker actions inside a loaded game scene. Checks how they change the
 * shared GameSession asset, the saved configuration, the analytics events and the leaderboard
 * reports. Most tests set session fields, build an FSM holding the action under test, and run one
 * frame so its start state enters. Then they re-enter states with SetState and read the FSM's
 * event log. Saved data goes through DataService under "gconf.dat" in the per-test folder: it is
 * written before the scene loads and read back afterwards. Social and Analytics are read as static
 * records of sign-in, reported scores and sent events.
 */
using System.Collections.Generic;
using System.Linq;
using Belrorel.Framework.Services;
using Belrorel.ZombieDribble.Common.Constants;
using Belrorel.ZombieDribble.Common.ValueObjects;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Status = Belrorel.ZombieDribble.Common.ValueObjects.GameSession.GameStatus;

namespace Game.Tests
{
    public class SessionTests : SceneTest
    {
        /// <summary>
        /// Each call makes a new FsmEvent; the event log is compared by event name.
        /// </summary>
        private static FsmEvent Ev(string name) { return new FsmEvent(name); }

        /// <summary>
        /// Uses the same file name that Saved reads, inside the test's temporary data folder.
        /// </summary>
        private static void SaveConfig(GameConfiguration configuration) { new DataService().Save("gconf.dat", configuration); }

        private static GameConfiguration Saved() { return new DataService().Load<GameConfiguration>("gconf.dat"); }

        /// <summary>
        /// MakeFsm with no actions gives an empty start state "State". The listed states only run
        /// when a test enters them with SetState.
        /// </summary>
        private static PlayMakerFSM LoadStates(params (string name, FsmStateAction action)[] states)
        {
            PlayMakerFSM fsm = null;
            LoadGame(() =>
            {
                fsm = MakeFsm();
                foreach (var state in states) fsm.AddState(state.name, state.action);
            });
            // This frame only starts the FSM on its empty state.
            EngineHost.RunFrame(Frame);
            return fsm;
        }

        [Fact]
        public void ScoreGameOverAndContinuePriceTextsShowTheSession()
        {
            var s = Session;
            // Session fields are set before the scene loads; the actions read them when the FSM
            // enters on the first frame.
            s.score = 120; s.dribbleCounter = 7; s.freestyleCounter = 3; s.coins = 40; s.continuePrice = 150;
            s.status = Status.BatteryEmpty;
            Text score = null, dribbles = null, freestyles = null, coins = null, status = null, price = null;
            GameObject dead = null, goal = null, battery = null;
            LoadGame(() =>
            {
                score = Make<Text>("Score"); dribbles = Make<Text>("Dribbles"); freestyles = Make<Text>("Freestyles");
                coins = Make<Text>("Coins"); status = Make<Text>("Status"); price = Make<Text>("Price");
                dead = Make("Dead"); goal = Make("Goal"); battery = Make("Battery");
                // The battery image starts inactive and the other two start active. The asserts
                // show that the action switches on only the image for BatteryEmpty and switches
                // off the rest.
                battery.SetActive(false);
                MakeFsm(
                    new UpdateScoreText { session = SessionVariable(), textFieldScore = score, textFieldDribbles = dribbles, textFieldFreestyles = freestyles, textFieldCoins = coins },
                    new UpdateGameOverStatus { session = SessionVariable(), textField = status, imagePlayerDead = dead, imageNotAchievedGoal = goal, imageBatteryEmpty = battery,
                        statusPlayerDeadKey = "GameOverPlayerDead", statusNotAchievedGoalKey = "GameOverNotAchievedGoal", statusBatteryEmptyKey = "GameOverBatteryEmpty" },
                    new UpdateContinuePrice { session = SessionVariable(), textField = price, LocalizationKey = "BuyContinue" });
            });
            EngineHost.RunFrame(Frame);

            Assert.Equal(new[] { "120", "7", "3", "40" }, new[] { score.text, dribbles.text, freestyles.text, coins.text });
            // The status and price texts come from the localization keys, with the continue price
            // 150 filled in.
            Assert.Equal("THE BATTERY IS EMPTY", status.text);
            Assert.Equal(new[] { false, false, true }, new[] { dead.activeSelf, goal.activeSelf, battery.activeSelf });
            Assert.Equal("CONTINUE FOR 150 COINS", price.text);
        }

        [Fact]
        public void StartGameSessionStartsFreshThenContinuesWithTheRaisedPrice()
        {
            // The saved 300 coins differ from whatever the session holds; the assert shows that
            // starting copies the saved coins into the session.
            SaveConfig(new GameConfiguration { attributes = new PlayerAttributes { coins = 300 } });
            var s = Session;
            s.score = 50; s.restarts = 2; s.dribbleCounter = 4; s.stamina = 0.2f; s.hasAchievedHighScore = true;
            GameObject animated = null;
            // The local function reads 'animated' when it is called. Both calls are inside the
            // build, after the Battery Bar exists, so both actions get that object.
            StartGameSession Starter(bool continuing) => new StartGameSession { session = SessionVariable(), battery = 60, continuePrice = 101,
                continueMultiplier = 1.5f, batteryAnimator = new FsmGameObject { Value = animated }, batteryAnimatorParameter = "Interval", continuing = continuing };
            PlayMakerFSM fsm = null;
            LoadGame(() =>
            {
                animated = Make("Battery Bar");
                animated.AddComponent<Animator>();
                fsm = MakeFsm(Starter(false));
                fsm.AddState("Continue", Starter(true));
            });
            EngineHost.RunFrame(Frame);

            Assert.Equal(300, s.coins);
            Assert.Equal(101, s.continuePrice);
            // A fresh start resets score, restarts and dribbles to 0, refills stamina to 1 and
            // clears the high score flag.
            Assert.Equal((0, 0, 0, 1f, false), (s.score, s.restarts, s.dribbleCounter, s.stamina, s.hasAchievedHighScore));
            // The battery value 60 sets the charge, the current level and the animator's
            // "Interval" float.
            Assert.Equal((60f, 60f, 60f), (s.batteryCharge, s.batteryCurrent, animated.GetComponent<Animator>().GetFloat("Interval")));
            Assert.Equal(Status.Playing, s.status);
            var id = s.sessionId;
            Assert.False(string.IsNullOrEmpty(id));

            // The session is changed as if the run had gone on, to see what continuing resets and
            // what it keeps.
            s.score = 80; s.coins = 20; s.stamina = 0.1f; s.batteryCurrent = 0f; s.hasAchievedHighScore = true; s.status = Status.PlayerDead;
            fsm.SetState("Continue");

            // Continuing raises the price: 101 × 1.5 = 151.5 is stored as 151. Restarts go from 0
            // to 1 and stamina is refilled, while score 80 and coins 20 are kept.
            Assert.Equal((1f, 1, 151, 80, 20), (s.stamina, s.restarts, s.continuePrice, s.score, s.coins));
            // The battery is back to its full 60, the flag is cleared and the status is Playing,
            // but the session id is unchanged.
            Assert.Equal((60f, false, Status.Playing, id), (s.batteryCurrent, s.hasAchievedHighScore, s.status, s.sessionId));
        }

        [Fact]
        public void SessionFsmGoesFromStartToGameOverOnTheGamesOwnEvents()
        {
            var stat = new BatteryStat { session = SessionVariable(), interval = 0.5f, batteryEmpty = Ev("BatteryEmpty") };
            PlayMakerFSM fsm = null;
            LoadGame(() =>
            {
                stat.image = Make<Image>("Battery Bar");
                fsm = Make<PlayMakerFSM>("Game Controller");
                // StartGameSession has to finish on entering, so that FINISHED moves the FSM to
                // "Playing" within the first frame.
                fsm.AddState("Start", new StartGameSession { session = SessionVariable(), battery = 1, continuePrice = 100 }).AddTransition("FINISHED", "Playing");
                fsm.AddState("Playing", stat).AddTransition("BatteryEmpty", "Game Over");
                fsm.AddState("Game Over", new EndGameSession { session = SessionVariable(), status = Status.BatteryEmpty });
            });
            EngineHost.RunFrame(Frame);
            Assert.Equal(("Playing", Status.Playing), (fsm.ActiveStateName, Session.status));
            // No transition uses Pause. The runs after it show the battery still draining: with
            // battery 1 and interval 0.5, the FSM is still Playing at 0.6 s and reaches Game Over
            // by 1.1 s.
            fsm.SendEvent("Pause");
            Run(0.6f);
            Assert.Equal("Playing", fsm.ActiveStateName);
            Run(0.5f);
            Assert.Equal(("Game Over", Status.BatteryEmpty), (fsm.ActiveStateName, Session.status));
        }

        [Fact]
        public void UpdateGameSessionAddsWeightedPointsAndCounters()
        {
            var s = Session;
            // The session multiplier is 3 and the wave score multiplier is 2; maxMultiplier starts
            // equal to the multiplier.
            s.status = Status.Playing; s.score = 10; s.multiplier = 3; s.maxMultiplier = 3; s.wave.scoreMultiplier = 2;
            s.stamina = 0.5f; s.dribbleCounter = 1; s.wave.dribbles = 1;
            var update = new UpdateGameSession { session = SessionVariable(), points = 10, pointsMultiplier = 2, stamina = 0.25f, multiplier = 1, dribbles = 2, enemiesKilled = 1 };
            var fsm = RunActions(update);

            // Points 10 × pointsMultiplier 2 × session multiplier 3 × wave multiplier 2 = 120, so
            // the score becomes 130. The old multiplier 3 is used before the +1 raises it.
            Assert.Equal(10 + 10 * 2 * 3 * 2, s.score);
            // Stamina is 0.5 + 0.25, the multiplier is 3 + 1 = 4, and the max follows it up to 4.
            Assert.Equal((0.75f, 4, 4), (s.stamina, s.multiplier, s.maxMultiplier));
            // The 2 dribbles are added to both the session counter and the wave, each going from 1
            // to 3.
            Assert.Equal((3, 3, 1), (s.dribbleCounter, s.wave.dribbles, s.enemiesKilled));

            update.points = 0; update.multiplier = -2; update.dribbles = 0; update.enemiesKilled = 0; update.stamina = 0f;
            fsm.SetState("State");
            // The multiplier drops by 2 to 2 while the max stays at 4, so the max never falls.
            Assert.Equal((2, 4), (s.multiplier, s.maxMultiplier));
        }

        [Fact]
        public void UpdateGameSessionCountsFactorsBelowOneAsOneAndAddsNoNonPositivePoints()
        {
            var s = Session;
            // A session multiplier and wave score multiplier of 0 count as 1, so 10 points add
            // exactly 10.
            s.status = Status.Playing; s.multiplier = 0; s.wave.scoreMultiplier = 0;
            var update = new UpdateGameSession { session = SessionVariable(), points = 10 };
            var fsm = RunActions(update);
            Assert.Equal(10, s.score);

            update.pointsMultiplier = 0;
            // Negative factors and a pointsMultiplier of 0 also count as 1: 10 × 1 × 1 × 1 adds
            // 10, giving a score of 20.
            s.multiplier = -1; s.wave.scoreMultiplier = -2;
            fsm.SetState("State");
            Assert.Equal(20, s.score);

            update.pointsMultiplier = 2;
            // Zero and negative points add nothing and subtract nothing, so the score stays at 20.
            foreach (var points in new[] { 0, -5 })
            {
                update.points = points;
                fsm.SetState("State");
                Assert.Equal(20, s.score);
            }
            // After adding −1 the enemies-killed count still reads 0.
            update.enemiesKilled = -1;
            fsm.SetState("State");
            Assert.Equal(0, s.enemiesKilled);
        }

        [Fact]
        public void UpdateGameSessionIgnoresEveryUpdateWhenNotPlaying()
        {
            var s = Session;
            // The status is PlayerDead, not Playing, so every field checked below must stay as set
            // here.
            s.status = Status.PlayerDead; s.score = 5; s.stamina = 0.5f; s.multiplier = 2; s.maxMultiplier = 2;
            RunActions(new UpdateGameSession { session = SessionVariable(), points = 10, stamina = 0.3f, multiplier = 3, dribbles = 2, enemiesKilled = 1 });

            Assert.Equal((5, 0.5f, 2, 2), (s.score, s.stamina, s.multiplier, s.maxMultiplier));
            Assert.Equal((0, 0, 0), (s.dribbleCounter, s.wave.dribbles, s.enemiesKilled));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void EndGameSessionSavesSendsGameOverAndReportsLeaderboardsOnlyWhenSignedIn(bool declinesSignIn)
        {
            // This flag decides whether sign-in fails; scores are expected to reach the
            // leaderboards only when it succeeds.
            Social.declinesSignIn = declinesSignIn;
            SaveConfig(new GameConfiguration { highscore = 100, totalSessions = 4 });
            var s = Session;
            s.status = Status.Playing; s.score = 150; s.coins = 70; s.dribbleCounter = 12; s.freestyleCounter = 5; s.multiplier = 2;
            s.maxMultiplier = 3; s.enemiesKilled = 4; s.wave.total = 3; s.wave.days = 2; s.batteryCharge = 60f; s.restarts = 1;
            var fsm = LoadStates(("End", new EndGameSession { session = SessionVariable(), status = Status.BatteryEmpty }),
                ("Again", new EndGameSession { session = SessionVariable(), status = Status.PlayerDead }));
            fsm.SetState("End");

            // A score of 150 beats the saved 100, so ending sets the high score flag.
            Assert.Equal((Status.BatteryEmpty, true), (s.status, s.hasAchievedHighScore));
            var saved = Saved();
            // Total sessions go from 4 to 5, the high score is replaced by 150, and the session's
            // 70 coins are saved.
            Assert.Equal((5, 150, 70), (saved.totalSessions, saved.highscore, saved.attributes.coins));
            // Exactly one analytics event is sent, and its parameters are compared next.
            var sent = Assert.Single(UnityEngine.Analytics.Analytics.events);
            Assert.Equal("gameOver", sent.Key);
            var expected = new Dictionary<string, object>
            {
                ["gameOver"] = "BatteryEmpty", ["score"] = 150, ["waves"] = 3, ["days"] = 2, ["multiplier"] = 2, ["maxMultiplier"] = 3,
                ["enemiesKilled"] = 4, ["dribbles"] = 12, ["freestyleCounter"] = 5, ["enemySpeedFactor"] = 1f, ["coins"] = 70,
                ["batteryCharge"] = 60f, ["restarts"] = 1
            };
            // Both sides are ordered by key so that only the pairs are compared, not the
            // dictionary order.
            Assert.Equal(expected.OrderBy(p => p.Key), sent.Value.OrderBy(p => p.Key));
            var reported = new Dictionary<string, long> { [LeaderboardID.HIGHSCORES] = 150, [LeaderboardID.DRIBBLES] = 12, [LeaderboardID.FREESTYLES] = 5 };
            // When sign-in is declined, nothing is reported and the record stays empty.
            Assert.Equal(declinesSignIn ? new Dictionary<string, long>() : reported, Social.reportedScores);

            // The second end comes with the status no longer Playing. It changes neither the
            // status, nor the saved session count, nor the event count.
            fsm.SetState("Again");
            Assert.Equal(Status.BatteryEmpty, s.status);
            Assert.Equal(5, Saved().totalSessions);
            Assert.Single(UnityEngine.Analytics.Analytics.events);
        }

        [Fact]
        public void GameOverChecksSendTheEventOfTheStatusAndWaitOnlyWhileItMatches()
        {
            Session.status = Status.Playing;
            // The three actions run in this order on entering: game-over check, status check, then
            // the wait.
            var fsm = RunActions(new CheckGameOver { session = SessionVariable(), isTrue = Ev("Over"), isFalse = Ev("NotOver") },
                new CheckGameStatus { session = SessionVariable(), isPlaying = Ev("Playing"), isPlayerDead = Ev("Dead"), isBatteryEmpty = Ev("Battery"), isNotAchievedGoal = Ev("Goal") },
                new WaitGameOver { session = SessionVariable(), time = 1f, gameOver = true, finishEvent = Ev("Waited") });
            var log = fsm.Fsm.EventLog;
            // While Playing, the game-over check sends its false event and the status check sends
            // "Playing".
            Assert.Equal(new[] { "NotOver", "Playing" }, log);
            Run(1.5f);
            Session.status = Status.PlayerDead;
            // By now 2.4 s have passed since entering, yet nothing is sent: the wait counts only
            // while the status matches, and 0.9 s of PlayerDead is below its 1 s.
            Run(0.9f);
            // Without everyFrame the checks ran once, on entering.
            Assert.Equal(new[] { "NotOver", "Playing" }, log);

            // Each game-over status yields "Over" followed by its own event.
            foreach (var (status, name) in new[] { (Status.PlayerDead, "Dead"), (Status.BatteryEmpty, "Battery"), (Status.NotAchievedGoal, "Goal") })
            {
                Session.status = status;
                log.Clear();
                fsm.SetState("State");
                Assert.Equal(new[] { "Over", name }, log);
            }
            log.Clear();
            // The last re-entry leaves NotAchievedGoal, a game-over status, so "Waited" is due 1 s
            // later: not at 0.9 s, but by 1.1 s.
            Run(0.9f);
            Assert.DoesNotContain("Waited", log);
            Run(0.2f);
            Assert.Contains("Waited", log);
        }

        [Fact]
        public void CheckHighScoreNeedsAScoreAboveTheSavedOneAndAchievedHighScoreReadsTheFlag()
        {
            SaveConfig(new GameConfiguration { highscore = 100 });
            var fsm = LoadStates(
                ("Earned", new CheckHighScore { session = SessionVariable(), onlyWhenEarned = true, isHighScore = Ev("High"), notHighScore = Ev("NotHigh") }),
                ("Any", new CheckHighScore { session = SessionVariable(), isHighScore = Ev("High"), notHighScore = Ev("NotHigh") }),
                ("Flag", new AchievedHighScore { session = SessionVariable(), isTrue = Ev("Achieved"), isFalse = Ev("NotAchieved") }));
            var log = fsm.Fsm.EventLog;
            // Sets the score, enters the check state and then "Flag", and compares the events of
            // both.
            void Check(int score, string state, params string[] events)
            {
                Session.score = score;
                log.Clear();
                fsm.SetState(state);
                fsm.SetState("Flag");
                Assert.Equal(events, log);
            }

            // A score equal to the saved 100 is not a high score.
            Check(100, "Earned", "NotHigh", "NotAchieved");
            // 101 beats the saved score, and the flag is set from then on.
            Check(101, "Earned", "High", "Achieved");
            // The flag was already set by 101, so onlyWhenEarned reports 150 as NotHigh, while the
            // "Any" check below still reports High.
            Check(150, "Earned", "NotHigh", "Achieved");
            Check(150, "Any", "High", "Achieved");
            // None of the checks changes the configuration's high score in the container.
            Assert.Equal(100, Resolve<GameConfiguration>().highscore);
        }

        [Fact]
        public void CheckBuyContinueDeductsThePriceAndSavesTheCoins()
        {
            SaveConfig(new GameConfiguration { attributes = new PlayerAttributes { coins = 999 } });
            Session.coins = 200; Session.continuePrice = 150;
            // With performBuy true, the price is taken when the session holds enough coins.
            var fsm = RunActions(new CheckBuyContinue { session = SessionVariable(), performBuy = true, isTrue = Ev("Bought"), isFalse = Ev("NoCoins") });

            Assert.Equal(new[] { "Bought" }, fsm.Fsm.EventLog);
            // 200 − 150 = 50 in the session.
            Assert.Equal(50, Session.coins);
            // The saved 999 is overwritten with the session's 50 rather than reduced by the price.
            Assert.Equal(50, Saved().attributes.coins);
        }

        [Fact]
        public void CheckBuyContinueWithTooFewCoinsDeductsAndSavesNothing()
        {
            SaveConfig(new GameConfiguration { attributes = new PlayerAttributes { coins = 999 } });
            // One coin short of the price of 150.
            Session.coins = 149; Session.continuePrice = 150;
            var fsm = RunActions(new CheckBuyContinue { session = SessionVariable(), performBuy = true, isTrue = Ev("Bought"), isFalse = Ev("NoCoins") });

            Assert.Equal(new[] { "NoCoins" }, fsm.Fsm.EventLog);
            Assert.Equal(149, Session.coins);
            Assert.Equal(999, Saved().attributes.coins);

            // Exactly the price is enough: 150 − 150 leaves 0 in the session, and 0 is saved.
            Session.coins = 150;
            fsm.Fsm.EventLog.Clear();
            fsm.SetState("State");
            Assert.Equal(new[] { "Bought" }, fsm.Fsm.EventLog);
            Assert.Equal(0, Saved().attributes.coins);
        }
    }
}
