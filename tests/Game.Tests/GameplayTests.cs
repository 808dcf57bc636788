/*
 * Gameplay tests that load a small scene, push trigger messages into it by hand and step it with
 * EngineHost.RunFrame for chosen lengths of time. They then check the shared Session values, FSM
 * event logs, animator parameters and UI fields that result. Each test builds its objects inside
 * the LoadGame callback and keeps references in locals for the assertions. FSM actions get the
 * session through SessionVariable() and run when SetState enters their state. The helpers at the
 * end build the player body, the combo HUD and a tunnel-dribble scene, and stage one dribble at a
 * given enemy gap.
 */
using System.Collections.Generic;
using System.Linq;
using Belrorel.Framework.Behaviours.Cameras;
using Belrorel.Framework.Behaviours.PhysicsBehaviours;
using Belrorel.Framework.Services;
using Belrorel.Framework.Services.Abstractions;
using Belrorel.ZombieDribble.Game.Behaviours.Gameplay;
using Belrorel.ZombieDribble.Game.Behaviours.Gameplay.Dribble;
using Belrorel.ZombieDribble.Game.Behaviours.UI;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class GameplayTests : SceneTest
    {
        [Fact]
        public void StaminaChargesInChargeStatesLosesOtherwiseAndPickupSliderAndCheckFollowIt()
        {
            Collider body = null;
            Slider slider = null;
            StaminaCharger pickup = null;
            PlayMakerFSM hud = null;
            LoadGame(() =>
            {
                body = Body();
                body.gameObject.AddComponent<Stamina>().chargeStates = new[] { "Idle" };
                slider = Make<StaminaSlider>("Stamina Bar").GetComponent<Slider>();
                pickup = Make<StaminaCharger>("Energy");
                pickup.charge = 0.5f;
                hud = MakeFsm();
                hud.AddState("Check", new CheckStamina { session = SessionVariable(), threshold = 0.5f, isGreater = new FsmEvent("High"), isLesser = new FsmEvent("Low") });
            });
            var animator = body.GetComponent<Animator>();
            // "Idle" is the only charge state, so one second in Idle charges and one in Locomotion
            // drains: from 0.5 the test expects 0.7, a gain of 0.2, and then 0.65, a loss of 0.05.
            Session.stamina = 0.5f;
            animator.Play("Idle");
            EngineHost.RunFrame(1f);
            Assert.Equal(0.7f, Session.stamina, 3);
            Assert.Equal(0.7f, animator.GetFloat("Stamina"), 3);
            animator.Play("Locomotion");
            EngineHost.RunFrame(1f);
            Assert.Equal(0.65f, Session.stamina, 3);

            // The pickup's 0.5 lifts stamina to 1.15 with no cap at 1, while the slider one Frame
            // later is expected at 0.65 + 0.5/6, about 0.733, short of the session value.
            pickup.SendMessage("OnTriggerEnter", body);
            EngineHost.RunFrame(Frame);
            Assert.Equal(1.15f, Session.stamina, 3);
            Assert.Equal(0.65f + 0.5f / 6f, slider.value, 3);
            // Check runs twice: at 1.15 it raises High, and at exactly the 0.5 threshold it raises
            // Low, so a value equal to the threshold counts as lesser. The log begins with the
            // pickup's StaminaCharge.
            hud.SetState("Check");
            Session.stamina = 0.5f;
            hud.SetState("Check");
            Assert.Equal(new[] { "StaminaCharge", "High", "Low" }, hud.Fsm.EventLog);
        }

        [Fact]
        public void BatteryPickupChargesAndTheStatDrainsFillsAndEmptiesClampedAtZero()
        {
            Collider body = null;
            BatteryCharger charger = null;
            PlayMakerFSM fsm = null;
            var stat = new BatteryStat { session = SessionVariable(), interval = 0.5f, batteryEmpty = new FsmEvent("BatteryEmpty") };
            LoadGame(() =>
            {
                body = Body();
                charger = Make<BatteryCharger>("Battery");
                stat.image = Make<Image>("Battery Bar");
                fsm = MakeFsm();
                fsm.AddState("Playing", stat);
            });
            EngineHost.RunFrame(1f);
            // With batteryCharge 2 and batteryCurrent 0.2, the charger touch and then entering
            // Playing give a fill of 0.6. The next 0.5-second step, one interval, lowers the fill
            // to 0.35.
            Session.batteryCharge = 2f;
            Session.batteryCurrent = 0.2f;
            charger.SendMessage("OnTriggerEnter", body);
            fsm.SetState("Playing");
            Assert.Equal(0.6f, stat.image.fillAmount, 3);

            EngineHost.RunFrame(0.5f);
            Assert.Equal(0.35f, stat.image.fillAmount, 3);
            Assert.Equal(new[] { "BatteryCharge" }, fsm.Fsm.EventLog);
            // At the same 0.25 per step, two more steps would take the fill to -0.15, but
            // batteryCurrent and the fill are expected to stop at 0. BatteryEmpty is raised once,
            // after the single BatteryCharge.
            EngineHost.RunFrame(0.5f);
            EngineHost.RunFrame(0.5f);
            Assert.Equal(0f, Session.batteryCurrent);
            Assert.Equal(0f, stat.image.fillAmount);
            Assert.Equal(new[] { "BatteryCharge", "BatteryEmpty" }, fsm.Fsm.EventLog);
        }

        [Fact]
        public void CoinPickupAddsItsValueOnlyForThePlayerAndTheTextShowsTheCoins()
        {
            Collider body = null;
            CoinReward coin = null;
            PlayMakerFSM fsm = null;
            var show = new UpdateCoinsText { session = SessionVariable() };
            LoadGame(() =>
            {
                body = Body();
                coin = Make<CoinReward>("Coin");
                coin.value = 10;
                show.textField = Make<Text>("Coins");
                fsm = MakeFsm();
                fsm.AddState("Show", show);
            });
            EngineHost.RunFrame(Frame);
            Session.coins = 5;
            // An Enemy-tagged collider touches the coin first and must add nothing. From 5 coins,
            // only the player's touch adds the coin's 10, so the text shows "15" and CoinCollected
            // appears once.
            coin.SendMessage("OnTriggerEnter", Make("Zombie", null, "Enemy").AddComponent<CapsuleCollider>());
            coin.SendMessage("OnTriggerEnter", body);
            fsm.SetState("Show");
            Assert.Equal("15", show.textField.text);
            Assert.Equal(new[] { "CoinCollected" }, fsm.Fsm.EventLog);
        }

        [Fact]
        public void TunnelDribbleWhileMovingSetsPartnersStunsSwitchesLayerHoldsCameraChargesAndNotifies()
        {
            var (detector, a, b, listener) = LoadTunnel();
            var player = detector.gameObject;
            var stun = FsmVariables.GlobalVariables.GetFsmBool("PlayerCauseStun");
            // A close dribble with the detector standing still raises no events. Both enemies get
            // DribbleClose only after the player moves one unit forward and a Frame runs.
            Dribble(detector, a, b, 2f, false);
            Assert.Empty(a.Fsm.EventLog);

            player.transform.position += Vector3.forward;
            EngineHost.RunFrame(Frame);
            Assert.Equal(new[] { "DribbleClose" }, a.Fsm.EventLog);
            Assert.Equal(new[] { "DribbleClose" }, b.Fsm.EventLog);
            // Each enemy's Partner names the other. The close band sets OleClose, turns on the
            // global PlayerCauseStun, puts the player on dribbleLayer 9 and charges stamina to
            // 1.03.
            Assert.Same(b.gameObject, a.FsmVariables.GetFsmGameObject("Partner").Value);
            Assert.Same(a.gameObject, b.FsmVariables.GetFsmGameObject("Partner").Value);
            Assert.True(player.GetComponent<Animator>().GetBool("OleClose"));
            Assert.True(stun.Value);
            Assert.Equal(9, player.layer);
            Assert.Equal(1.03f, Session.stamina, 3);

            // At 1.25 seconds the stun is over, but the 1.5-second dribbleLayerTime has not run
            // out, so the layer is 9 and the follower is on state 0. At 1.75 seconds in all, layer
            // 3 is back and the GameController-tagged listener has Dribbled.
            Run(1.25f);
            Assert.False(stun.Value);
            Assert.Equal(9, player.layer);
            Assert.Equal(0, detector.follower.currentStateSet.stateIndex);
            Run(0.5f);
            Assert.Equal(3, player.layer);
            Assert.Equal(new[] { "Dribbled" }, listener.Fsm.EventLog);
        }

        [Fact]
        public void TunnelDribbleBandsByEnemyGapOnlyCloseStunsAndRepeatedDribblesRestoreTheOriginalLayer()
        {
            var (detector, a, b, _) = LoadTunnel();
            var stun = FsmVariables.GlobalVariables.GetFsmBool("PlayerCauseStun");
            // Gaps of 5.7, 5.5 and 2.5 give DribbleVeryFar, DribbleFar and DribbleClose in turn.
            // After the two far ones the stun is off and only OleFar is set; the close one turns
            // the stun on.
            Dribble(detector, a, b, 5.7f);
            Dribble(detector, a, b, 5.5f);
            Assert.False(stun.Value);
            Assert.True(detector.animator.GetBool("OleFar"));
            Assert.False(detector.animator.GetBool("OleClose"));
            Dribble(detector, a, b, 2.5f);
            Assert.Equal(new[] { "DribbleVeryFar", "DribbleFar", "DribbleClose" }, b.Fsm.EventLog);
            Assert.True(stun.Value);
            // After three dribbles in a row, 2 seconds is past the 1.5-second dribbleLayerTime,
            // and the player is expected back on layer 3, its layer before the first of them.
            Run(2f);
            Assert.Equal(3, detector.gameObject.layer);
        }

        [Theory]
        [InlineData(5f, "DribbleDizzyClockwise")]
        [InlineData(-5f, "DribbleDizzyAnticlockwise")]
        public void SpinDribbleSendsItsDirectionEventOnceAfterAFullTurnEvenWhenAnotherColliderLeaves(float step, string expected)
        {
            DribbleRotationDetector spinner = null;
            Collider zombie = null, ball = null;
            LoadGame(() =>
            {
                spinner = Make<DribbleRotationDetector>("Player");
                spinner.otherTag = "Enemy";
                spinner.fsm = MakeFsm();
                spinner.resetTimer = 1.5f;
                spinner.animator = spinner.gameObject.AddComponent<Animator>();
                zombie = Make("Zombie", null, "Enemy").AddComponent<CapsuleCollider>();
                ball = Make("Ball").AddComponent<CapsuleCollider>();
            });
            EngineHost.RunFrame(Frame);
            spinner.SendMessage("OnTriggerEnter", zombie);
            // At 5 degrees a frame, a full turn takes 360 / 5 = 72 frames, so at i = 70 (350
            // degrees) nothing may have fired yet. The 120 frames turn 600 degrees in all, and
            // exactly one direction event is expected.
            for (int i = 0; i < 120; i++)
            {
                if (i == 70) Assert.Empty(spinner.fsm.Fsm.EventLog);
                // Other colliders leave the range before and after the spin has fired; the ball stays in it until then.
                if (i == 30) spinner.SendMessage("OnTriggerExit", Make("Cone").AddComponent<CapsuleCollider>());
                if (i == 100) spinner.SendMessage("OnTriggerExit", ball);
                spinner.transform.Rotate(0f, step, 0f);
                spinner.SendMessage("OnTriggerStay", zombie);
                if (i < 100) spinner.SendMessage("OnTriggerStay", ball);
                EngineHost.RunFrame(Frame);
            }
            Assert.Equal(new[] { expected }, spinner.fsm.Fsm.EventLog);
            // The spin charges stamina to the same 1.03 as a close tunnel dribble. Close stays set
            // while the zombie is in range and clears on its exit, with no frame run in between.
            Assert.Equal(1.03f, Session.stamina, 3);
            Assert.True(spinner.animator.GetBool("Close"));
            spinner.SendMessage("OnTriggerExit", zombie);
            Assert.False(spinner.animator.GetBool("Close"));
        }

        [Fact]
        public void PointsUISpawnsThePooledIndicatorWithTheClampedScoreAndReusesIt()
        {
            PlayMakerFSM fsm = null;
            LoadGame(() =>
            {
                var prefab = Make("ScoreIndicator", null, "Indicator");
                Make<Text>("Points", Make("Canvas", prefab.transform).transform);
                prefab.SetActive(false);
                Resources.Place("ScoreIndicator", prefab.transform);
                fsm = MakeFsm();
                fsm.transform.position = new Vector3(1f, 2f, 3f);
                fsm.AddState("Spawn", new SpawnPointsUI { session = SessionVariable(), points = 5, multiplier = 0, mask = "+{0}" });
            });
            EngineHost.RunFrame(Frame);
            // The text is expected as points × session multiplier × wave scoreMultiplier: 5 × 2 ×
            // 3 gives "+30". With the session multiplier at 0, the second spawn shows "+15", as if
            // the multiplier were raised to 1 (5 × 1 × 3).
            Session.multiplier = 2;
            Session.wave.scoreMultiplier = 3;
            fsm.SetState("Spawn");
            // The indicator is built from the inactive ScoreIndicator placed in Resources and
            // appears at the FSM's position (1, 2, 3). Once deactivated, the same object is reused
            // rather than a second copy made.
            var first = Assert.Single(GameObject.FindGameObjectsWithTag("Indicator"));
            Assert.Equal("+30", first.transform.Find("Canvas/Points").GetComponent<Text>().text);
            Assert.Equal(new Vector3(1f, 2f, 3f), first.transform.position);

            first.SetActive(false);
            Session.multiplier = 0;
            fsm.SetState("Spawn");
            Assert.Same(first, Assert.Single(GameObject.FindGameObjectsWithTag("Indicator")));
            Assert.Equal("+15", first.transform.Find("Canvas/Points").GetComponent<Text>().text);
        }

        [Fact]
        public void ComboLabelShowsAboveX1RestartsOnChangeDrainsItsTimerAndResets()
        {
            var combo = new ComboMultiplier { session = SessionVariable(), mask = "x{0}", interval = 2f };
            LoadGame(() => ComboHud(combo));
            // A multiplier of 1 keeps the label hidden. At 2 it shows "x2", and one second after
            // the change the timer image is at 0.5, half of the 2-second interval.
            Session.multiplier = 1;
            EngineHost.RunFrame(1f);
            Assert.False(combo.animator.GetBool("Display"));
            Session.multiplier = 2;
            EngineHost.RunFrame(0.5f);
            Assert.True(combo.animator.GetBool("Display"));
            Assert.Equal("x2", combo.label.text);
            EngineHost.RunFrame(0.5f);
            Assert.Equal(0.5f, combo.timerImage.fillAmount, 3);

            // Changing to 3 restarts the timer near full. After 1.5 more seconds x3 still holds;
            // one more second, 2.5 in all and past the interval, resets the multiplier to 0 and
            // hides the label.
            Session.multiplier = 3;
            EngineHost.RunFrame(Frame);
            Assert.Equal("x3", combo.label.text);
            Assert.Equal(1f, combo.timerImage.fillAmount, 1);
            EngineHost.RunFrame(1.5f);
            Assert.Equal(3, Session.multiplier);
            EngineHost.RunFrame(1f);
            Assert.Equal(0, Session.multiplier);
            Assert.False(combo.animator.GetBool("Display"));
        }

        [Fact]
        public void DecreasingComboResetLowersOnePerExpiryKeepingTheDisplayUntilX1()
        {
            var combo = new ComboMultiplier { session = SessionVariable(), mask = "x{0}", interval = 1f, resetDecreasing = true };
            LoadGame(() => ComboHud(combo));
            // With resetDecreasing and a 1-second interval, the first expiry lowers 3 to 2, and
            // the label stays shown, reading "x2" a Frame later. The next expiry takes the
            // multiplier to 0 and hides the label.
            Session.multiplier = 3;
            EngineHost.RunFrame(Frame);
            EngineHost.RunFrame(1f);
            Assert.Equal(2, Session.multiplier);
            Assert.True(combo.animator.GetBool("Display"));
            EngineHost.RunFrame(Frame);
            Assert.Equal("x2", combo.label.text);
            EngineHost.RunFrame(1f);
            Assert.Equal(0, Session.multiplier);
            Assert.False(combo.animator.GetBool("Display"));
        }

        [Fact]
        public void ComboSoundAndIndicatorFollowTheMultiplierAndKeepTheLastForLargerOnes()
        {
            PlayMakerFSM fsm = null;
            Transform parent = null;
            LoadGame(() =>
            {
                parent = Make("Combo Effects").transform;
                var prefabs = new[] { Make("Combo x2").transform, Make("Combo x3").transform };
                foreach (var prefab in prefabs) prefab.gameObject.SetActive(false);
                fsm = MakeFsm();
                fsm.AddState("Effects",
                    new PlayComboSound { session = SessionVariable(), sounds = new[] { "Combo1", "Combo2", "Combo3" } },
                    new SpawnComboIndicator { session = SessionVariable(), parent = parent, poolName = "Combo", prefabs = prefabs });
            });
            EngineHost.RunFrame(Frame);
            // The effects run at multipliers 2 and 5. At 2, Combo2 plays; at 5, past the end of
            // the list, the last sound, Combo3, plays. The prefabs follow the same pattern: 2
            // spawns Combo x2 and 5 the last one, Combo x3, each as an active child of Combo
            // Effects although both prefabs were deactivated.
            foreach (var multiplier in new[] { 2, 5 })
            {
                Session.multiplier = multiplier;
                fsm.SetState("Effects");
            }
            Assert.Equal(new[] { "Combo2", "Combo3" }, ((AudioPlayer)Resolve<IAudioPlayer>()).soundSource.played.Select(c => c.name));
            var spawned = Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i).gameObject).ToArray();
            Assert.Equal(new[] { "Combo x2(Clone)", "Combo x3(Clone)" }, spawned.Select(go => go.name));
            Assert.All(spawned, go => Assert.True(go.activeSelf));
        }

        /// <summary>
        /// A Player-tagged capsule collider named Player, used as the body that touches pickups.
        /// </summary>
        private static Collider Body()
        {
            return Make("Player", null, "Player").AddComponent<CapsuleCollider>();
        }

        /// <summary>
        /// Puts the combo action's animator, label and timer image on one Combo object and hosts
        /// the action in its own FSM.
        /// </summary>
        private static void ComboHud(ComboMultiplier combo)
        {
            var hud = Make("Combo");
            combo.animator = hud.AddComponent<Animator>();
            combo.label = Make<Text>("Label", hud.transform);
            combo.timerImage = Make<Image>("Timer", hud.transform);
            MakeFsm(combo);
        }

        /// <summary>
        /// Builds the tunnel scene. A camera follower gets a Default set of 0.5- and 10-second
        /// states. A player on layer 3 gets a detector that moves it to layer 9 for 1.5 seconds,
        /// with left and right colliders taking Enemy-tagged colliders. There is also a
        /// GameController listener and two enemies, which enter Dribble, the detector's dribble
        /// state, after one Frame.
        /// </summary>
        private static (DribbleTunnelDetector, PlayMakerFSM, PlayMakerFSM, PlayMakerFSM) LoadTunnel()
        {
            DribbleTunnelDetector detector = null;
            PlayMakerFSM a = null, b = null, listener = null;
            LoadGame(() =>
            {
                FsmVariables.GlobalVariables.Add("PlayerCauseStun", new FsmBool());
                var follower = Camera.main.gameObject.AddComponent<HandcamFollow>();
                var states = new[] { new HandcamFollow.CameraState { duration = 0.5f }, new HandcamFollow.CameraState { duration = 10f } };
                follower.stateSets = new[] { new HandcamFollow.StateSet { name = "Default", states = states } };
                var player = Make("Player", null, "Player");
                player.layer = 3;
                detector = player.AddComponent<DribbleTunnelDetector>();
                detector.animator = player.GetComponent<Animator>();
                detector.follower = follower;
                detector.leftCollider = Make<StoreCollider>("Left", player.transform);
                detector.rightCollider = Make<StoreCollider>("Right", player.transform);
                detector.leftCollider.targetTag = detector.rightCollider.targetTag = "Enemy";
                detector.dribbleStateNames = new List<string> { "Dribble" };
                detector.fsmVariableName = "Partner";
                detector.dribbleLayer = 9;
                detector.dribbleLayerTime = 1.5f;
                detector.listenerFsmTag = "GameController";
                listener = MakeFsm();
                listener.tag = "GameController";
                a = Dribbler();
                b = Dribbler();
            });
            EngineHost.RunFrame(Frame);
            a.SetState("Dribble");
            b.SetState("Dribble");
            return (detector, a, b, listener);
        }

        /// <summary>
        /// An enemy FSM at the origin, with a Dribble state and a Partner variable, matching the
        /// detector's dribbleStateNames and fsmVariableName.
        /// </summary>
        private static PlayMakerFSM Dribbler()
        {
            var fsm = MakeEnemy(Vector3.zero);
            fsm.AddState("Dribble");
            fsm.FsmVariables.Add("Partner", new FsmGameObject());
            return fsm;
        }

        /// <summary>
        /// Places a and b gap apart on x, centred on the origin (a gap of 2 gives -1 and 1). Each
        /// is handed to its side's collider as an entering trigger, the detector moves one unit
        /// forward unless moving is false, and one Frame runs.
        /// </summary>
        private static void Dribble(DribbleTunnelDetector detector, PlayMakerFSM a, PlayMakerFSM b, float gap, bool moving = true)
        {
            a.transform.position = new Vector3(-gap / 2f, 0f, 0f);
            b.transform.position = new Vector3(gap / 2f, 0f, 0f);
            detector.leftCollider.SendMessage("OnTriggerEnter", a.GetComponent<Collider>());
            detector.rightCollider.SendMessage("OnTriggerEnter", b.GetComponent<Collider>());
            if (moving) detector.transform.position += Vector3.forward;
            EngineHost.RunFrame(Frame);
        }
    }
}
