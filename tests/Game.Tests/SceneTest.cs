/*
 * Base class for the scene tests. Its constructor resets the engine host and points the persistent
 * data path at a fresh temporary folder; Dispose resets again and deletes that folder, so no test
 * sees another's objects or saved files. Helpers build scenes inside EngineHost.LoadScene, add
 * game objects and PlayMaker FSMs, advance time in 60 Hz frames, and read services from the first
 * container of the context root. MakePlayer wires the player's executors, kick detector, touch
 * area and camera follower together. Parallel runs are turned off for the assembly because
 * EngineHost and the static TouchArea are shared by every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Adic;
using Belrorel.Framework.Behaviours.Cameras;
using Belrorel.Framework.Behaviours.Modifiers;
using Belrorel.Framework.Behaviours.UI;
using Belrorel.ZombieDribble.Common.ValueObjects;
using Belrorel.ZombieDribble.Game;
using Belrorel.ZombieDribble.Game.Behaviours.Controllers;
using Belrorel.ZombieDribble.Game.Behaviours.Gameplay;
using Belrorel.ZombieDribble.Game.Behaviours.Gameplay.Executors;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test builds its scene as Unity would load it, on a clean engine, with the persistent data in a
    /// temporary folder.
    /// </summary>
    public abstract class SceneTest : IDisposable
    {
        /// <summary>
        /// One frame at 60 frames per second, about 0.0167 s; Run and the single-frame steps
        /// advance time in this unit.
        /// </summary>
        protected const float Frame = 1f / 60f;
        /// <summary>
        /// A new GUID per test instance gives each test its own folder, named "game-tests-" plus 32
        /// hex digits, under the system temp path.
        /// </summary>
        private readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        protected SceneTest()
        {
            // Resetting first clears whatever an earlier test left in the engine before this
            // test's data path is set.
            EngineHost.Reset();
            Application.persistentDataPath = dataPath;
        }

        public void Dispose()
        {
            EngineHost.Reset();
            // Deletion is recursive and guarded by Exists, because a test that saves nothing never
            // creates the folder.
            if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
        }

        /// <summary>The session asset that the game's FSMs hold.</summary>
        protected static GameSession Session { get { return Resources.Load<GameSession>("GameSession"); } }

        /// <summary>
        /// Each call wraps the session in a new FsmObject, so every action gets its own variable
        /// pointing at the same session.
        /// </summary>
        protected static FsmObject SessionVariable() { return new FsmObject { Value = Session }; }

        /// <summary>
        /// Only the first container of the context root is searched; an id, when given, picks a
        /// named binding such as the "Camera" or "Player" transform.
        /// </summary>
        protected static T Resolve<T>(object id = null) { return ContextRoot.containers.First().Resolve<T>(id); }

        protected static GameObject Make(string name, Transform parent = null, string tag = null)
        {
            var go = new GameObject(name);
            // SetParent with false keeps local coordinates, so a localPosition set later is taken
            // relative to the parent.
            if (parent != null) go.transform.SetParent(parent, false);
            // The tag is set only when one is given; otherwise the object keeps Unity's default
            // tag.
            if (tag != null) go.tag = tag;
            return go;
        }

        protected static T Make<T>(string name, Transform parent = null) where T : Component
        {
            return Make(name, parent).AddComponent<T>();
        }

        protected static void Run(float seconds)
        {
            // Frames run while the summed time is below seconds, so a length is rounded up to
            // whole frames. Run(1f) runs about 60 frames, and float summing can add one more.
            for (float t = 0f; t < seconds; t += Frame) EngineHost.RunFrame(Frame);
        }

        /// <summary>Loads a game scene: the main camera and the game's context root, then what the test adds.</summary>
        protected static void LoadGame(Action build)
        {
            EngineHost.LoadScene(() =>
            {
                // The camera gets the MainCamera tag so that Camera.main finds it; MakePlayer
                // relies on that.
                Make("Main Camera", null, "MainCamera").AddComponent<Camera>();
                Make("Game Root").AddComponent<GameRoot>();
                // The test's own objects are added after the camera and root, within the same
                // scene load.
                build();
            });
        }

        /// <summary>An FSM whose first state holds the actions; it starts on the next frame.</summary>
        protected static PlayMakerFSM MakeFsm(params FsmStateAction[] actions)
        {
            var fsm = Make<PlayMakerFSM>("FSM");
            // This first state is the start state; tests re-enter it with SetState("State") to run
            // its actions again.
            fsm.AddState("State", actions);
            return fsm;
        }

        /// <summary>Loads a game scene with an FSM running the actions, and runs its first frame.</summary>
        protected static PlayMakerFSM RunActions(params FsmStateAction[] actions)
        {
            PlayMakerFSM fsm = null;
            LoadGame(() => fsm = MakeFsm(actions));
            // This frame lets the FSM start and run its actions once on entering.
            EngineHost.RunFrame(Frame);
            return fsm;
        }

        protected static void Touch(ActionControl control, Vector2 from, Vector2 to, float seconds)
        {
            // Only positions are carried. The hold between press and release is Run(seconds), so
            // the control sees a drag from one point to the other that lasts that long.
            control.OnPointerDown(new PointerEventData { position = from });
            Run(seconds);
            control.OnPointerUp(new PointerEventData { position = to });
        }

        /// <summary>The touch area of the last player made.</summary>
        protected static ActionControl TouchArea { get; private set; }

        /// <summary>
        /// The player as the game scene holds it, on the "Locomotion" state, with its balls, the kick target marker,
        /// the touch area and the hand-held camera; enemies are tagged "Enemy" and kickable while chasing.
        /// </summary>
        protected static GameObject MakePlayer()
        {
            FsmVariables.GlobalVariables.Add("PlayerCauseStun", new FsmBool());
            var camera = Camera.main.gameObject;
            var follower = camera.AddComponent<HandcamFollow>();
            // The "Default" set has two camera states and "Freestyle" has one, offset 2 up and 3
            // back. Both the kick and freestyle executors are given this follower.
            follower.stateSets = new[]
            {
                new HandcamFollow.StateSet { name = "Default", states = new[] { new HandcamFollow.CameraState(), new HandcamFollow.CameraState() } },
                new HandcamFollow.StateSet { name = "Freestyle", states = new[] { new HandcamFollow.CameraState { offset = new Vector3(0f, 2f, -3f) } } }
            };

            var player = Make("Player", null, "Player");
            player.AddComponent<ThirdPersonUserControl>();
            // The Animator, like the executors and detector fetched below, is got rather than
            // added, so it has to exist once ThirdPersonUserControl is added.
            player.GetComponent<Animator>().Play("Locomotion");
            player.AddComponent<Stamina>().chargeStates = new[] { "Idle" };

            var kick = player.GetComponent<KickExecutor>();
            // The animated ball is a child of the player, while the physical ball and both shadows
            // are root objects.
            kick.animatedBallRenderer = Make<Renderer>("Animated Ball", player.transform);
            kick.physicalBallRenderer = Make<Renderer>("Ball");
            kick.physicalBallShadow = kick.physicalBallRenderer.gameObject.AddComponent<ShadowProjector>();
            kick.physicalBallShadow.shadow = Make("Ball Shadow").transform;
            kick.animatedBallShadow = kick.animatedBallRenderer.gameObject.AddComponent<ShadowProjector>();
            kick.animatedBallShadow.shadow = Make("Animated Ball Shadow").transform;
            // The physical ball's MatchPosition follows the animated ball.
            kick.ballPositionMatcher = kick.physicalBallRenderer.gameObject.AddComponent<MatchPosition>();
            kick.ballPositionMatcher.target = kick.animatedBallRenderer.transform;
            kick.kickEffect = Make<ParticleSystem>("Kick Effect", player.transform);
            // The kick and return positions share one vector: 0.2 up and 0.6 forward in the
            // player's local space.
            kick.localKickPosition = kick.localReturnPosition = new Vector3(0f, 0.2f, 0.6f);
            kick.cameraShaker = camera.AddComponent<GameObjectShaker>();
            kick.follower = follower;
            kick.cameraStates = new[] { 0 };
            kick.kickSpeed = 10f;

            var detector = player.GetComponent<KickDetector>();
            detector.targetTag = "Enemy";
            // Only targets tagged "Enemy" on a "Chase" state are kickable, which matches what
            // MakeEnemy builds.
            detector.kickingStateNames = new List<string> { "Chase" };
            detector.targetUI = Make("Kick Target").AddComponent<UIFollowTarget>();

            // Dash and freestyle both get "Locomotion" as their state, the state the animator is
            // played in above.
            player.GetComponent<DashExecutor>().states = new[] { "Locomotion" };
            var freestyle = player.GetComponent<FreestyleExecutor>();
            freestyle.states = new[] { "Locomotion" };
            freestyle.camera = follower;
            freestyle.listeners = new PlayMakerFSM[0];

            // TouchArea is static and overwritten by each call, so it always refers to the last
            // player made.
            TouchArea = Make<ActionControl>("Touch Area");
            TouchArea.dashExecutor = player.GetComponent<DashExecutor>();
            TouchArea.freestyleExecutor = freestyle;
            TouchArea.kickExecutor = kick;
            return player;
        }

        /// <summary>An enemy tagged "Enemy" with a "Head", on its FSM's "Chase" state once the scene runs.</summary>
        protected static PlayMakerFSM MakeEnemy(Vector3 position)
        {
            var enemy = Make("Zombie", null, "Enemy");
            enemy.transform.position = position;
            // The "Head" child sits 1.7 above the enemy's origin.
            Make("Head", enemy.transform).transform.localPosition = new Vector3(0f, 1.7f, 0f);
            enemy.AddComponent<CapsuleCollider>();
            var fsm = enemy.AddComponent<PlayMakerFSM>();
            // "Chase" is the FSM's only state, so it is the one entered once the scene runs.
            fsm.AddState("Chase");
            return fsm;
        }
    }
}
