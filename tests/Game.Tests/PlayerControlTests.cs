/*
 * Scene tests for the player's controls and actions: axis turning and root motion, the rotation
 * toggle on animator states, touch gestures, the action selector, dash, freestyle scoring, kicking
 * and kick target detection. Each test loads a game scene with a player through LoadPlayer, which
 * can add enemies or listeners in its build callback and runs one frame. The test then feeds
 * input, messages or executor calls and advances time with Run or EngineHost.RunFrame. Results are
 * read from animator parameters, the shared Session, FSM event logs, a global FSM variable and the
 * clips the AudioPlayer recorded.
 */
using System;
using System.Linq;
using Belrorel.Framework.Behaviours.Cameras;
using Belrorel.Framework.Behaviours.References;
using Belrorel.Framework.Behaviours.StateMachine;
using Belrorel.Framework.Services;
using Belrorel.Framework.Services.Abstractions;
using Belrorel.ZombieDribble.Game.Behaviours.Controllers;
using Belrorel.ZombieDribble.Game.Behaviours.Gameplay;
using Belrorel.ZombieDribble.Game.Behaviours.Gameplay.Executors;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class PlayerControlTests : SceneTest
    {
        /// <summary>
        /// build runs inside the load callback after the player exists, so any extra objects are in
        /// the scene before its first frame.
        /// </summary>
        private static GameObject LoadPlayer(Action<GameObject> build = null)
        {
            GameObject player = null;
            LoadGame(() =>
            {
                player = MakePlayer();
                build?.Invoke(player);
            });
            EngineHost.RunFrame(Frame);
            return player;
        }

        private static void Near(Vector3 expected, Vector3 actual)
        {
            // Tolerance of 0.02 on the distance, with both vectors printed to three decimals on
            // failure.
            Assert.True(Vector3.Distance(expected, actual) < 0.02f, expected.ToString("F3") + " != " + actual.ToString("F3"));
        }

        private static string[] Sounds()
        {
            // Names of the clips played on the concrete AudioPlayer's sound source, in order.
            return ((AudioPlayer)Resolve<IAudioPlayer>()).soundSource.played.Select(c => c.name).ToArray();
        }

        [Fact]
        public void AxesTurnThePlayerDriveTheAnimatorAndRootMotionMovesTheBody()
        {
            var player = LoadPlayer();
            var animator = player.GetComponent<Animator>();
            var body = player.GetComponent<Rigidbody>();

            // A full right axis turns the player gradually: after one frame the yaw is between 1
            // and 45 degrees, and after a second the player faces +x with Forward at 1.
            Input.SetAxis("Horizontal", 1f);
            EngineHost.RunFrame(Frame);
            Assert.True(animator.GetFloat("Turn") > 0f);
            Assert.InRange(player.transform.eulerAngles.y, 1f, 45f);
            Run(1f);
            Near(Vector3.right, player.transform.forward);
            Assert.Equal(1f, animator.GetFloat("Forward"));

            // Root motion: a deltaPosition of 0.05 in x gives an x velocity of 3. The body's own
            // vertical velocity of -1 is kept and the animator's 0.5 in y is ignored. The next
            // frame moves the body 0.05 in x.
            body.velocity = new Vector3(0f, -1f, 0f);
            animator.deltaPosition = new Vector3(0.05f, 0.5f, 0f);
            EngineHost.RunFrame(Frame);
            Near(new Vector3(3f, -1f, 0f), body.velocity);
            var x = player.transform.position.x;
            EngineHost.RunFrame(Frame);
            Assert.Equal(x + 0.05f, player.transform.position.x, 4);
            animator.deltaPosition = Vector3.zero;

            // After release, Forward still reads 1 at 0.05 seconds and reads 0 by 0.15 seconds.
            Input.SetAxis("Horizontal", 0f);
            Run(0.05f);
            Assert.Equal(1f, animator.GetFloat("Forward"));
            Run(0.1f);
            Assert.Equal(0f, animator.GetFloat("Forward"));

            // The follower is disabled so it cannot turn the camera back. With useCameraDirection,
            // Vertical input follows a camera yawed 180 degrees, so the player turns to world -z.
            Camera.main.GetComponent<HandcamFollow>().enabled = false;
            Camera.main.transform.rotation = Quaternion.Euler(30f, 180f, 0f);
            player.GetComponent<ThirdPersonUserControl>().useCameraDirection = true;
            Input.SetAxis("Vertical", 1f);
            Run(1f);
            Near(Vector3.back, player.transform.forward);
        }

        [Fact]
        public void PlayerDoesNotTurnWhileTheAnimatorIsOnAStateWithTheRotationToggle()
        {
            var player = LoadPlayer();
            var animator = player.GetComponent<Animator>();
            // The toggle behaviour sits on the Dash state only: while on Dash a full right axis
            // leaves the player facing +z with Turn at 0, and back on Locomotion the player turns
            // to +x.
            animator.AddStateBehaviour("Dash", ScriptableObject.CreateInstance<ToggleThirdPersonCharacterRotation>());
            Input.SetAxis("Horizontal", 1f);

            animator.Play("Dash");
            Run(0.5f);
            Near(Vector3.forward, player.transform.forward);
            Assert.Equal(0f, animator.GetFloat("Turn"));

            animator.Play("Locomotion");
            Run(1f);
            Near(Vector3.right, player.transform.forward);
        }

        [Fact]
        public void TapSwipeAndHoldStartFreestyleDashAndAChargedKick()
        {
            var player = LoadPlayer(p => MakeEnemy(new Vector3(0.5f, 0f, 3f)));
            var control = TouchArea;
            var animator = player.GetComponent<Animator>();
            var kick = player.GetComponent<KickExecutor>();

            // A 0.1-second touch moving 2 pixels counts as a tap, starts the freestyle and
            // switches the camera to its Freestyle set.
            Touch(control, new Vector2(100f, 100f), new Vector2(102f, 100f), 0.1f);
            Assert.True(animator.GetBool("Freestyle"));
            Assert.Equal("Freestyle", Camera.main.GetComponent<HandcamFollow>().currentStateSetName);
            // A tap held while the freestyle runs counts its time once, so the freestyle goes on.
            Touch(control, new Vector2(100f, 100f), new Vector2(102f, 100f), 0.3f);
            Assert.True(animator.GetBool("Freestyle"));
            Run(0.4f);
            Assert.True(animator.GetBool("Freestyle"));
            Run(0.2f);
            Assert.False(animator.GetBool("Freestyle"));

            // A 200-pixel move over 0.2 seconds counts as a swipe and dashes, leaving stamina at
            // 0.62.
            Touch(control, new Vector2(100f, 100f), new Vector2(300f, 100f), 0.2f);
            Assert.True(animator.GetBool("Dash"));
            Assert.Equal(0.62f, Session.stamina, 3);

            // A hold that does not move charges the kick between 0.6 and 0.8 seconds, and
            // releasing it a pixel away then starts the kick.
            control.OnPointerDown(new PointerEventData { position = new Vector2(100f, 100f) });
            Run(0.6f);
            Assert.False(kick.charged);
            Run(0.2f);
            Assert.True(kick.charged);
            control.OnPointerUp(new PointerEventData { position = new Vector2(101f, 101f) });
            Assert.True(kick.isKicking);
            Assert.True(animator.GetBool("Kick"));
        }

        [Fact]
        public void ActionSelectorRunsFreestyleAtTheEndOfTheFrameAndDashWhenFreestyleCannotRun()
        {
            ActionSelector selector = null;
            var player = LoadPlayer(p => selector = p.AddComponent<ActionSelector>());
            var animator = player.GetComponent<Animator>();
            var freestyle = player.GetComponent<FreestyleExecutor>();

            // The choice is deferred to the end of the frame, so the freestyle runs only after
            // that frame. On the following frame, with the freestyle already running, a dash is
            // triggered and takes stamina to 0.67.
            selector.Execute();
            Assert.False(freestyle.IsRunning());
            EngineHost.RunFrame(Frame);
            Assert.True(freestyle.IsRunning());
            Assert.False(animator.GetBool("Dash"));
            EngineHost.RunFrame(Frame);
            Assert.True(animator.GetBool("Dash"));
            Assert.Equal(0.67f, Session.stamina, 3);

            // Cancel stops both: after the next frame neither the freestyle nor the dash trigger
            // is on.
            selector.Cancel();
            EngineHost.RunFrame(Frame);
            Assert.False(freestyle.IsRunning());
            Assert.False(animator.GetBool("Dash"));
        }

        [Fact]
        public void DashCostsStaminaOnceUntilCancelledAndStunsForItsDuration()
        {
            var player = LoadPlayer();
            var dash = player.GetComponent<DashExecutor>();
            var animator = player.GetComponent<Animator>();
            var stun = FsmVariables.GlobalVariables.GetFsmBool("PlayerCauseStun");

            // The first dash sets the trigger and leaves 0.67 stamina. After the trigger is reset,
            // a second Execute sets nothing and costs nothing.
            dash.Execute();
            Assert.True(animator.GetBool("Dash"));
            animator.ResetTrigger("Dash");
            dash.Execute();
            Assert.False(animator.GetBool("Dash"));
            Assert.Equal(0.67f, Session.stamina, 3);

            // SetStunEnabled raises the global PlayerCauseStun flag for between 0.6 and 0.8
            // seconds. After it clears, a dash runs again and takes stamina to 0.34.
            player.SendMessage("SetStunEnabled");
            Assert.True(stun.Value);
            Run(0.6f);
            Assert.True(stun.Value);
            Run(0.2f);
            Assert.False(stun.Value);
            dash.Execute();
            Assert.True(animator.GetBool("Dash"));
            Assert.Equal(0.34f, Session.stamina, 3);
        }

        [Fact]
        public void FreestyleZoomsTheCameraAndEachKickScoresCountsSoundsShowsAndNotifies()
        {
            PlayMakerFSM listener = null;
            var player = LoadPlayer(p =>
            {
                // The indicator template is tagged Indicator, left inactive and registered under
                // ScoreIndicator, with its Points text under a Canvas child, so the spawned copy
                // can be found by tag and its text read.
                var indicator = Make("ScoreIndicator", null, "Indicator");
                Make<Text>("Points", Make("Canvas", indicator.transform).transform);
                indicator.SetActive(false);
                Resources.Place("ScoreIndicator", indicator.transform);
                listener = MakeFsm();
                p.GetComponent<FreestyleExecutor>().listeners = new[] { listener };
            });
            var freestyle = player.GetComponent<FreestyleExecutor>();
            var camera = Camera.main.GetComponent<HandcamFollow>();

            freestyle.Execute();
            Assert.Equal("Freestyle", camera.currentStateSetName);
            // One FreestyleScored message adds one to the score, the freestyle counter and the
            // wave's freestyles. It plays FreestyleKick, shows +1 on a spawned indicator and sends
            // FreestyleScored to the listener FSM.
            player.SendMessage("FreestyleScored");
            Assert.Equal(1, Session.score);
            Assert.Equal(1, Session.freestyleCounter);
            Assert.Equal(1, Session.wave.freestyles);
            Assert.Equal(new[] { "FreestyleKick" }, Sounds());
            Assert.Equal("+1", GameObject.FindGameObjectWithTag("Indicator").transform.Find("Canvas/Points").GetComponent<Text>().text);
            Assert.Equal(new[] { "FreestyleScored" }, listener.Fsm.EventLog);

            // After Cancel the camera keeps its Freestyle set for between 0.9 and 1.1 seconds
            // before returning to Default.
            freestyle.Cancel();
            Run(0.9f);
            Assert.Equal("Freestyle", camera.currentStateSetName);
            Run(0.2f);
            Assert.Equal("Default", camera.currentStateSetName);
        }

        [Fact]
        public void TenthFreestyleKickScoresTheSequenceAndRaisesTheMultiplierUntilANewFreestyle()
        {
            var player = LoadPlayer(p => p.GetComponent<FreestyleExecutor>().spawnScoreIndicator = false);
            var freestyle = player.GetComponent<FreestyleExecutor>();
            // Sends n FreestyleScored messages in a row within the same freestyle.
            Action<int> kicks = n => { for (int i = 0; i < n; i++) player.SendMessage("FreestyleScored"); };

            freestyle.Execute();
            // Kicks 1 to 9 add 1 each (9), and the tenth adds 10 (19). The eleventh then adds 2
            // (21), kicks 12 to 19 add 2 each (37), and the twentieth adds 20 (57).
            kicks(9);
            Assert.Equal(9, Session.score);
            kicks(1);
            Assert.Equal(19, Session.score);
            kicks(1);
            Assert.Equal(21, Session.score);
            kicks(9);
            Assert.Equal(57, Session.score);

            // A new freestyle resets the multiplier, so the next kick adds 1 (58), while the
            // freestyle counter keeps counting across freestyles, 21 kicks in all.
            freestyle.Cancel();
            freestyle.Execute();
            kicks(1);
            Assert.Equal(58, Session.score);
            Assert.Equal(21, Session.freestyleCounter);
        }

        [Fact]
        public void KickFliesTheBallToTheTargetStunsItAndReturnsItAlongAnArc()
        {
            PlayMakerFSM enemy = null;
            var player = LoadPlayer(p => enemy = MakeEnemy(new Vector3(0.5f, 0f, 3f)));
            var kick = player.GetComponent<KickExecutor>();
            var detector = player.GetComponent<KickDetector>();
            var head = enemy.transform.Find("Head");
            var ball = kick.physicalBallRenderer.transform;
            kick.waitEnableKick = 5f;

            // After 0.3 seconds the detector has chosen the enemy's Head, and its target marker
            // follows it.
            Run(0.3f);
            Assert.Same(head, detector.closest);
            Assert.Same(head, detector.targetUI.target);

            // Execute turns the player towards the target in the ground plane and triggers Kick.
            // The ball itself is launched by the PerformKick message.
            kick.Execute();
            Near(new Vector3(0.5f, 0f, 3f).normalized, player.transform.forward);
            Assert.True(player.GetComponent<Animator>().GetBool("Kick"));

            player.SendMessage("PerformKick");
            Assert.True(kick.physicalBallRenderer.enabled);
            // Within 0.4 seconds the ball reaches the enemy, whose FSM gets Stun, and Kick then
            // BallHit are played.
            Run(0.4f);
            Assert.Equal(new[] { "Stun" }, enemy.Fsm.EventLog);
            Assert.Equal(new[] { "Kick", "BallHit" }, Sounds());

            var top = 0f;
            var landed = Vector3.zero;
            // Tracks the ball only while it is visible: its highest point must clear the head by
            // 0.1, and its last visible position must be localReturnPosition in world space.
            for (int i = 0; i < 70; i++)
            {
                EngineHost.RunFrame(Frame);
                if (!kick.physicalBallRenderer.enabled) continue;
                top = Mathf.Max(top, ball.position.y);
                landed = ball.position;
            }
            Assert.True(top > head.position.y + 0.1f);
            Near(player.transform.TransformPoint(kick.localReturnPosition), landed);
            Assert.False(kick.physicalBallRenderer.enabled);
            Assert.True(kick.isKicking);

            // BallReturned ends the kick only after a further delay of between 0.9 and 1.1
            // seconds.
            player.SendMessage("BallReturned");
            Run(0.9f);
            Assert.True(kick.isKicking);
            Run(0.2f);
            Assert.False(kick.isKicking);
        }

        [Fact]
        public void KickDetectorTargetsOnlyTheNearestVisibleChasingEnemyInRangeAndInFront()
        {
            PlayMakerFSM first = null, second = null;
            Renderer look = null;
            var player = LoadPlayer(p =>
            {
                first = MakeEnemy(Vector3.zero);
                first.AddState("Stunned");
                look = first.gameObject.AddComponent<Renderer>();
                first.gameObject.AddComponent<RenderersReference>().renderers = new[] { look };
                second = MakeEnemy(new Vector3(-0.5f, 0f, -3f));
            });
            var detector = player.GetComponent<KickDetector>();
            // Moves the first enemy, gives the detector 0.3 seconds to update and returns its
            // chosen target.
            Func<Vector3, Transform> target = at =>
            {
                first.transform.position = at;
                Run(0.3f);
                return detector.closest;
            };

            // With the second enemy behind the player at (-0.5,0,-3), the first is the only
            // candidate. It is not targeted at (0.3,0,1.5), (0.5,0,6) or (0.5,0,-3), but is at
            // (0.5,0,3).
            Assert.Null(target(new Vector3(0.3f, 0f, 1.5f)));
            Assert.Null(target(new Vector3(0.5f, 0f, 6f)));
            Assert.Null(target(new Vector3(0.5f, 0f, -3f)));
            Assert.Same(first.transform.Find("Head"), target(new Vector3(0.5f, 0f, 3f)));
            // An invisible renderer listed in its RenderersReference, or the Stunned state instead
            // of Chase, removes the enemy as a target.
            look.isVisible = false;
            Assert.Null(target(new Vector3(0.5f, 0f, 3f)));
            look.isVisible = true;
            first.SetState("Stunned");
            Assert.Null(target(new Vector3(0.5f, 0f, 3f)));
            first.SetState("Chase");

            // At (-0.5,0,2.5) the second enemy is about 2.55 away, nearer than the first at about
            // 3.04, so it is picked. Moving the first to (0.3,0,2.2), about 2.22 away, makes the
            // first nearest again.
            second.transform.position = new Vector3(-0.5f, 0f, 2.5f);
            Assert.Same(second.transform.Find("Head"), target(new Vector3(0.5f, 0f, 3f)));
            Assert.Same(first.transform.Find("Head"), target(new Vector3(0.3f, 0f, 2.2f)));
        }
    }
}
