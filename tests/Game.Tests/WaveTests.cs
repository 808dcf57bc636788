/*
 * Covers the wave and enemy side of the game. This includes the actions that advance and show the
 * wave and day, and the random spawner filling up to the wave's enemy limit from a pool. It also
 * covers day goals with their texts and animator flags, enemy sight checks, animator speed from
 * the navigation agent, score properties and the countdown. Each test sets fields on Session.wave
 * and builds its objects inside LoadGame, then runs a first frame to start the FSMs. After that it
 * steps time with Run or re-enters states with SetState. Objects made inactive during the build
 * act as prefabs or obstacles, and FindGameObjectsWithTag counts only active objects.
 */
using System.Linq;
using Belrorel.Framework.Behaviours.Spawners;
using Belrorel.Framework.Services.Abstractions;
using Belrorel.ZombieDribble.Common.ValueObjects;
using Belrorel.ZombieDribble.Game.Behaviours.Controllers;
using Belrorel.ZombieDribble.Game.Behaviours.Properties;
using Belrorel.ZombieDribble.Game.Behaviours.UI;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class WaveTests : SceneTest
    {
        [Fact]
        public void WaveDataMultiplierAndTextsFollowTheNextWaveAndDay()
        {
            // wave is a reference into the session, so changes the actions make are read through
            // it below.
            var wave = Session.wave;
            wave.total = 1;
            wave.days = 2;
            wave.multiplier = 1.5f;
            wave.enemiesLimit = 4;
            Text waveText = null, dayText = null;
            LoadGame(() =>
            {
                waveText = Make<Text>("Wave");
                dayText = Make<Text>("Day");
                MakeFsm(
                    new UpdateWaveData { session = SessionVariable(), increaseWaveNumber = true, increaseDayNumber = true, scoreMultiplier = 3, spawnInterval = 2f },
                    new UpdateWaveMultiplier { session = SessionVariable(), increment = 0.5f },
                    new UpdateWaveText { session = SessionVariable(), textFieldWaveNumber = waveText, LocalizationKey = "WaveIndicator" },
                    new UpdateDayText { session = SessionVariable(), textFieldDay = dayText, LocalizationKey = "DayIndicator" });
            });
            EngineHost.RunFrame(Frame);

            // The score multiplier and spawn interval come from the action, and the limit keeps
            // its 4. The speed multiplier and minimum per spawn are expected at 1 after the
            // update.
            Assert.Equal(3, wave.scoreMultiplier);
            Assert.Equal(2f, wave.spawnInterval);
            Assert.Equal(4, wave.enemiesLimit);
            Assert.Equal(1f, wave.enemySpeedMultiplier);
            Assert.Equal(1, wave.enemiesMinPerSpawn);
            // The multiplier goes 1.5 + 0.5 = 2.
            Assert.Equal(2f, wave.multiplier);
            // Wave 1 + 1 and day 2 + 1 are shown through the localization keys.
            Assert.Equal("Wave 2", waveText.text);
            Assert.Equal("Day 3", dayText.text);
        }

        [Fact]
        public void SpawnerTakesTheWaveSettingsAndKeepsItsLimitOfEnemiesAlive()
        {
            var wave = Session.wave;
            // With two per spawn and a limit of three, the first spawn makes 2 and the next only
            // 1.
            wave.enemiesMinPerSpawn = wave.enemiesMaxPerSpawn = 2;
            wave.enemiesLimit = 3;
            wave.spawnInterval = 1f;
            RandomSpawner spawner = null;
            Text debug = null;
            var points = new[] { new Vector3(5f, 0f, 0f), new Vector3(-5f, 0f, 0f) };
            LoadGame(() =>
            {
                var prefab = Make("Zombie", null, "Enemy");
                // The prefab is inactive, so it is not found by tag as a live enemy.
                prefab.SetActive(false);
                var go = Make("Spawner");
                go.AddComponent<PlayMakerFSM>().AddState("Wave", new UpdateSpawnerData { session = SessionVariable() });
                spawner = go.AddComponent<RandomSpawner>();
                spawner.prefab = prefab.transform;
                // Two spawn points, at x = 5 and x = −5.
                spawner.spawnPoints = points.Select(p => { var t = Make("Point").transform; t.position = p; return t; }).ToArray();
                var label = Make<DebugRandomSpawner>("Debug");
                label.spawner = spawner;
                debug = label.GetComponent<Text>();
            });
            EngineHost.RunFrame(Frame);

            var alive = GameObject.FindGameObjectsWithTag("Enemy");
            Assert.Equal(2, alive.Length);
            Assert.All(alive, e => Assert.Contains(e.transform.position, points));
            // The debug label shows the spawned count against the limit, the interval, spawning on
            // start and the per-spawn range.
            Assert.Equal("Spawned: 2 of 3\nInterval: 1.0s\nOn start: True\nSpawn: 2 to 2", debug.text);

            // After one interval, one more spawns and fills the limit of 3; another second adds
            // none.
            Run(1f);
            Assert.Equal(3, GameObject.FindGameObjectsWithTag("Enemy").Length);
            Run(1f);
            alive = GameObject.FindGameObjectsWithTag("Enemy");
            Assert.Equal(3, alive.Length);

            // Deactivating one enemy frees a slot, and the next spawn reactivates that same object
            // from the pool.
            alive[0].SetActive(false);
            Run(1f);
            Assert.True(alive[0].activeSelf);
            Assert.Equal(3, GameObject.FindGameObjectsWithTag("Enemy").Length);
            Assert.StartsWith("Spawned: 3 of 3", debug.text);
        }

        [Fact]
        public void AKickedZombieSpawnedAgainFromThePoolChasesAgainAtTheCurrentWaveSpeed()
        {
            var wave = Session.wave;
            // One enemy at a time from one point, so the respawn has to reuse the pooled zombie.
            wave.enemiesMinPerSpawn = wave.enemiesMaxPerSpawn = wave.enemiesLimit = 1;
            wave.spawnInterval = 1f;
            LoadGame(() =>
            {
                var prefab = Make("Zombie", null, "Enemy");
                prefab.AddComponent<Animator>();
                prefab.AddComponent<NavMeshAgent>().speed = 2f;
                var fsm = prefab.AddComponent<PlayMakerFSM>();
                fsm.AddState("Chase", new SetAnimatorSpeedFromAgent { session = SessionVariable(), maximumSpeed = 3f }).AddTransition("Stun", "Killed");
                fsm.AddState("Killed");
                prefab.SetActive(false);
                var go = Make("Spawner");
                go.AddComponent<PlayMakerFSM>().AddState("Wave", new UpdateSpawnerData { session = SessionVariable() });
                var spawner = go.AddComponent<RandomSpawner>();
                spawner.prefab = prefab.transform;
                spawner.spawnPoints = new[] { Make("Point").transform };
            });
            EngineHost.RunFrame(Frame);
            var zombie = GameObject.FindWithTag("Enemy").GetComponent<PlayMakerFSM>();
            Assert.Equal(("Chase", 2f), (zombie.ActiveStateName, zombie.GetComponent<Animator>().speed));

            zombie.SendEvent("Stun");
            Assert.Equal("Killed", zombie.ActiveStateName);
            zombie.gameObject.SetActive(false);
            // The speed multiplier is raised while the zombie is inactive; on respawn it chases
            // again at 2 × 1.25 = 2.5.
            wave.enemySpeedMultiplier = 1.25f;
            Run(1f);
            Assert.Same(zombie.gameObject, GameObject.FindWithTag("Enemy"));
            Assert.Equal(("Chase", 2.5f), (zombie.ActiveStateName, zombie.GetComponent<Animator>().speed));
        }

        [Fact]
        public void DayGoalIsSetShownCheckedAndFillsTheSpawnedDribbleGoal()
        {
            var wave = Session.wave;
            wave.dribbles = 1;
            wave.freestyles = 2;
            Text dribbleText = null, freestyleText = null;
            Animator dribbleAnim = null, freestyleAnim = null;
            GameObject goalPrefab = null;
            PlayMakerFSM fsm = null;
            LoadGame(() =>
            {
                dribbleAnim = Make<Text>("Dribbles").gameObject.AddComponent<Animator>();
                freestyleAnim = Make<Text>("Freestyles").gameObject.AddComponent<Animator>();
                dribbleText = dribbleAnim.GetComponent<Text>();
                freestyleText = freestyleAnim.GetComponent<Text>();
                goalPrefab = Make("Dribble Goal");
                goalPrefab.AddComponent<SetDribbleGoalText>();
                goalPrefab.SetActive(false);
                fsm = MakeFsm(
                    new UpdateDayGoal { session = SessionVariable(), dribbleGoal = 3, freestyleGoal = 2 },
                    new UpdateDayGoalText
                    {
                        session = SessionVariable(), dribbleField = dribbleText, dribbleAnimator = dribbleAnim, freestyleField = freestyleText,
                        freestyleAnimator = freestyleAnim, animatorChangeName = "Change", animatorAchievedName = "Achieved"
                    },
                    new CheckDayGoal { session = SessionVariable(), achieved = new FsmEvent("Achieved"), notAchieved = new FsmEvent("NotAchieved") });
            });
            EngineHost.RunFrame(Frame);

            Assert.Equal(3, wave.dribbleGoal);
            Assert.Equal(2, wave.freestyleGoal);
            // 1 of 3 dribbles is not achieved, so only "Change" is set; 2 of 2 freestyles is
            // achieved.
            Assert.Equal("1/3", dribbleText.text);
            Assert.Equal("2/2", freestyleText.text);
            Assert.True(dribbleAnim.GetBool("Change"));
            Assert.False(dribbleAnim.GetBool("Achieved"));
            Assert.True(freestyleAnim.GetBool("Achieved"));

            wave.dribbles = 3;
            // Change is reset on the freestyle animator; since its count stays 2/2, the next check
            // must leave it unset.
            freestyleAnim.ResetTrigger("Change");
            fsm.SetState("State");
            Assert.Equal("3/3", dribbleText.text);
            Assert.True(dribbleAnim.GetBool("Achieved"));
            Assert.False(freestyleAnim.GetBool("Change"));
            // Distinct is used because the log keeps the first run's event: NotAchieved first,
            // then Achieved.
            Assert.Equal(new[] { "NotAchieved", "Achieved" }, fsm.Fsm.EventLog.Distinct());

            // A goal spawned from the pool afterwards shows the current 3/3.
            var spawned = Resolve<IObjectPool>().Spawn("UI", goalPrefab.transform);
            Assert.Equal("3/3", spawned.GetComponent<Text>().text);
        }

        [Fact]
        public void EnemySeesThePlayerEveryIntervalUnlessBlockedAndStopsAfterGameOver()
        {
            Session.status = GameSession.GameStatus.Playing;
            PlayMakerFSM enemy = null;
            GameObject wall = null;
            LoadGame(() =>
            {
                // The player is 5 ahead, and the hidden wall stands halfway at 2.5, in the line of
                // sight once it is shown.
                Make("Player", null, "Player").AddComponent<CapsuleCollider>().transform.position = new Vector3(0f, 0f, 5f);
                wall = Make("Wall");
                wall.AddComponent<CapsuleCollider>().transform.position = new Vector3(0f, 0f, 2.5f);
                wall.SetActive(false);
                enemy = MakeEnemy(Vector3.zero);
                enemy.AddState("Watch", new GameObjectInSight
                {
                    targetTag = "Player", offset = new Vector3(0f, 0.5f, 0f), distance = 10f, interval = 0.5f,
                    session = SessionVariable(), onSight = new FsmEvent("PlayerInSight")
                });
            });
            EngineHost.RunFrame(Frame);
            // Watch is entered by hand after the start frame, because "Chase" is the start state.
            enemy.SetState("Watch");

            // With checks every 0.5 s, none comes within 0.4 s and two come by 1.1 s.
            Run(0.4f);
            Assert.Empty(enemy.Fsm.EventLog);
            Run(0.7f);
            Assert.Equal(new[] { "PlayerInSight", "PlayerInSight" }, enemy.Fsm.EventLog);

            wall.SetActive(true);
            // With the wall active, a full second of checks sends nothing more.
            Run(1f);
            Assert.Equal(2, enemy.Fsm.EventLog.Count);

            wall.SetActive(false);
            // A single frame with PlayerDead stops the watching: after going back to Playing, no
            // further sight events come.
            Session.status = GameSession.GameStatus.PlayerDead;
            EngineHost.RunFrame(Frame);
            Session.status = GameSession.GameStatus.Playing;
            Run(1f);
            Assert.Equal(2, enemy.Fsm.EventLog.Count);
        }

        [Fact]
        public void EnemyAnimatorSpeedIsAgentSpeedTimesWaveMultiplierCapped()
        {
            Session.wave.enemySpeedMultiplier = 1.25f;
            PlayMakerFSM fsm = null;
            LoadGame(() =>
            {
                fsm = MakeFsm(new SetAnimatorSpeedFromAgent { session = SessionVariable(), maximumSpeed = 3f });
                fsm.gameObject.AddComponent<Animator>();
                fsm.gameObject.AddComponent<NavMeshAgent>().speed = 2f;
            });
            EngineHost.RunFrame(Frame);
            var animator = fsm.GetComponent<Animator>();
            // 2 × 1.25 = 2.5, compared to 4 decimal places to allow for float rounding.
            Assert.Equal(2.5f, animator.speed, 4);

            Session.wave.enemySpeedMultiplier = 1.8f;
            fsm.SetState("State");
            // 2 × 1.8 = 3.6 is capped at the maximum of 3.
            Assert.Equal(3f, animator.speed);
        }

        [Fact]
        public void EnemyScorePointsAreStoredInTheFsmVariable()
        {
            var points = new FsmInt();
            // ScoreProperties sits on the FSM's own object, and its 5 is copied into the FsmInt.
            LoadGame(() => MakeFsm(new StoreScoreProperties { points = points }).gameObject.AddComponent<ScoreProperties>().points = 5);
            EngineHost.RunFrame(Frame);

            Assert.Equal(5, points.Value);
        }

        [Fact]
        public void CounterWaitsTheDelayCountsDownAndEnds()
        {
            Text text = null;
            PlayMakerFSM fsm = null;
            LoadGame(() =>
            {
                text = Make<Text>("Counter");
                text.text = "3";
                fsm = MakeFsm();
                fsm.AddState("Count", new Counter { textField = text, delay = 1f, counter = 3, counterEnded = new FsmEvent("CounterEnded") });
            });
            EngineHost.RunFrame(Frame);
            // The "3" set in the build reads empty after the first frame, before "Count" is
            // entered.
            Assert.Equal("", text.text);

            fsm.SetState("Count");
            // Halfway into the 1 s delay nothing is shown yet.
            Run(0.5f);
            Assert.Equal("", text.text);
            // After the delay, 3, 2 and 1 show one per second.
            foreach (var shown in new[] { "3", "2", "1" })
            {
                Run(1f);
                Assert.Equal(shown, text.text);
            }
            Assert.Empty(fsm.Fsm.EventLog);
            // One more second ends the count and sends CounterEnded exactly once.
            Run(1f);
            Assert.Equal(new[] { "CounterEnded" }, fsm.Fsm.EventLog);
        }

        [Fact]
        public void DayGoalAchievesOnlyOnceUntilTheResetClearsTheWave()
        {
            var wave = Session.wave;
            // Both goals are already met: 2 of 2 dribbles and 1 of 1 freestyle.
            wave.dribbleGoal = wave.dribbles = 2;
            wave.freestyleGoal = wave.freestyles = 1;
            // With no actions this gives a started FSM with an empty start state, to which more
            // states are added.
            var fsm = RunActions();
            var achieved = new FsmEvent("Achieved");
            var notAchieved = new FsmEvent("NotAchieved");
            fsm.AddState("Once", new CheckDayGoal { session = SessionVariable(), achieved = achieved, notAchieved = notAchieved, onlyAchieveOnFirstTime = true });
            fsm.AddState("Reset", new CheckDayGoal
            {
                session = SessionVariable(), achieved = achieved, notAchieved = notAchieved, onlyAchieveOnFirstTime = true, resetAfterChecking = true
            });

            fsm.SetState("Once");
            fsm.SetState("Once");
            fsm.SetState("Reset");
            // "Once" achieves the first time and not the second. "Reset" reports NotAchieved
            // because the goal was already achieved, then clears dribbles, freestyles and the
            // flag.
            Assert.Equal(new[] { "Achieved", "NotAchieved", "NotAchieved" }, fsm.Fsm.EventLog);
            Assert.Equal(0, wave.dribbles);
            Assert.Equal(0, wave.freestyles);
            Assert.False(wave.hasAchievedGoal);

            wave.dribbles = 2;
            wave.freestyles = 1;
            // After the reset the same goal can be achieved again.
            fsm.SetState("Reset");
            Assert.Equal("Achieved", fsm.Fsm.EventLog.Last());
            // Without everyFrame the check and its reset run once: later dribbles are kept.
            wave.dribbles = 1;
            EngineHost.RunFrame(Frame);
            Assert.Equal(1, wave.dribbles);
        }
    }
}
