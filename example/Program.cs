// The host's part for the game's scenes, done through the engine stand-in: each scene is built as it is saved
// (objects, components and their inspector values), loaded, and run frame by frame while the touches, animation
// events and trigger messages that Unity would deliver are delivered. Usage: Example [game|menu|store|init]...
// Scenes given together load one after the other in one run, as Unity switches scenes.
using System;
using System.IO;
using System.Linq;
using Belrorel.Framework.Behaviours.Cameras;
using Belrorel.Framework.Behaviours.Modifiers;
using Belrorel.Framework.Behaviours.References;
using Belrorel.Framework.Behaviours.UI;
using Belrorel.ZombieDribble.Common.ValueObjects;
using Belrorel.ZombieDribble.Game;
using Belrorel.ZombieDribble.Game.Behaviours.Controllers;
using Belrorel.ZombieDribble.Game.Behaviours.Gameplay;
using Belrorel.ZombieDribble.Game.Behaviours.Gameplay.Executors;
using Belrorel.ZombieDribble.Game.Behaviours.Properties;
using Belrorel.ZombieDribble.Menu;
using Belrorel.ZombieDribble.Settings.Behaviours;
using Belrorel.ZombieDribble.Store;
using Belrorel.ZombieDribble.Store.Behaviours;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Each scene method builds its objects in the callback given to EngineHost.LoadScene. It then
/// drives frames with Run and Touch and prints what the components did.
/// </summary>
public static class Program
{
    /// <summary>
    /// One frame at 60 frames per second, about 0.0167 s; every RunFrame call here advances time by
    /// this step.
    /// </summary>
    private const float Frame = 1f / 60f;

    public static int Main(string[] args)
    {
        // With no arguments only the game scene runs; otherwise each named scene runs in the order
        // given.
        foreach (var scene in args.Length > 0 ? args : new[] { "game" })
            switch (scene)
            {
                case "game": GameScene(); break;
                case "menu": MenuScene(); break;
                case "store": StoreScene(); break;
                case "init": InitScene(); break;
                // An unknown name ends the run with exit code 1. Scenes named before it have
                // already run, and names after it are not run.
                default: Console.Error.WriteLine("Usage: Example [game|menu|store|init]..."); return 1;
            }
        return 0;
    }

    /// <summary>
    /// Creates a named object, optionally under a parent and with a tag. Passing false to SetParent
    /// keeps the new object's local values, so positions set later through localPosition are
    /// relative to the parent.
    /// </summary>
    private static GameObject Make(string name, Transform parent = null, string tag = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        if (tag != null) go.tag = tag;
        return go;
    }

    private static Text MakeText(string name, Transform parent) { return Make(name, parent).AddComponent<Text>(); }

    private static void Run(float seconds)
    {
        // Steps frames of Frame seconds until the float sum reaches the given seconds. Run(0.5f)
        // is about 30 frames, one more or less depending on rounding.
        for (float t = 0f; t < seconds; t += Frame) EngineHost.RunFrame(Frame);
    }

    /// <summary>
    /// Presses at from, holds for the given seconds of frames, releases at to, then runs one more
    /// frame so the release is handled. The game scene uses a 2-pixel move over 0.1 s as a tap, a
    /// 200-pixel move over 0.2 s as a swipe, and a move of about 1.4 pixels held 1 s as a long
    /// press.
    /// </summary>
    private static void Touch(ActionControl control, Vector2 from, Vector2 to, float seconds)
    {
        control.OnPointerDown(new PointerEventData { position = from });
        Run(seconds);
        control.OnPointerUp(new PointerEventData { position = to });
        EngineHost.RunFrame(Frame);
    }

    private static void GameScene()
    {
        // One session asset is shared. The FSM actions reach it through sessionVariable, and the
        // same instance is read for the printed stamina, score, battery and status.
        var session = Resources.Load<GameSession>("GameSession");
        var sessionVariable = new FsmObject { Value = session };
        // These locals are assigned inside the LoadScene callback and read after it returns.
        PlayMakerFSM controller = null, enemyFsm = null;
        GameObject player = null, coin = null, battery = null, staminaPickup = null;
        ActionControl actions = null;
        HandcamFollow follower = null;
        Text scoreText = null, coinsText = null;

        EngineHost.LoadScene(() =>
        {
            // Registers the global bool that is read back as stun at the swipe check; it is added
            // before the objects are built.
            FsmVariables.GlobalVariables.Add("PlayerCauseStun", new FsmBool());

            var camera = Make("Main Camera", null, "MainCamera");
            camera.AddComponent<Camera>();
            // The camera starts at (0, 6, -6), which equals the default CameraState offset.
            camera.transform.position = new Vector3(0f, 6f, -6f);
            follower = camera.AddComponent<HandcamFollow>();
            // HandcamFollow.Awake takes stateSets[0], so "Default" is the starting set. Its two
            // states last 3 s each and alternate between offsets (0, 6, -6) and (2, 4, -5), while
            // "Freestyle" has a single state at (0, 2, -3).
            follower.stateSets = new[]
            {
                new HandcamFollow.StateSet { name = "Default", states = new[] { new HandcamFollow.CameraState(), new HandcamFollow.CameraState { offset = new Vector3(2f, 4f, -5f) } } },
                new HandcamFollow.StateSet { name = "Freestyle", states = new[] { new HandcamFollow.CameraState { offset = new Vector3(0f, 2f, -3f) } } }
            };
            var shaker = camera.AddComponent<GameObjectShaker>();

            Make("Game Root").AddComponent<GameRoot>();

            // The indicator is built, deactivated and placed under the resource name
            // "ScoreIndicator", so it serves as a template rather than a live HUD element; its
            // text child is named "Points".
            var scoreIndicator = Make("ScoreIndicator");
            MakeText("Points", Make("Canvas", scoreIndicator.transform).transform);
            scoreIndicator.SetActive(false);
            Resources.Place("ScoreIndicator", scoreIndicator.transform);

            var hud = Make("HUD");
            scoreText = MakeText("Score", hud.transform);
            coinsText = MakeText("Coins", hud.transform);
            // Given to the kick detector as targetUI; UIFollowTarget hides its image while it has
            // no target.
            var marker = Make("Kick Target", hud.transform).AddComponent<UIFollowTarget>();

            // Tagged "Player" because the zombie's GameObjectInSight looks for that tag.
            player = Make("Player", null, "Player");
            var user = player.AddComponent<ThirdPersonUserControl>();
            // The Animator here, and the KickExecutor, KickDetector, DashExecutor,
            // FreestyleExecutor and Collider below, are fetched without being added, so they come
            // with components already added to the player. The player starts in "Locomotion", the
            // only state the dash and freestyle executors are given.
            player.GetComponent<Animator>().Play("Locomotion");
            var stamina = player.AddComponent<Stamina>();
            // Stamina charges only in the listed states, here "Idle".
            stamina.chargeStates = new[] { "Idle" };
            var animatedBall = Make("Animated Ball", player.transform).AddComponent<Renderer>();
            // The animated ball rides with the player, 0.4 in front; the kick and return positions
            // are set 0.6 in front.
            animatedBall.transform.localPosition = new Vector3(0f, 0.2f, 0.4f);
            var physicalBall = Make("Ball").AddComponent<Renderer>();
            var kick = player.GetComponent<KickExecutor>();
            kick.physicalBallRenderer = physicalBall;
            kick.animatedBallRenderer = animatedBall;
            // Each ball gets its own shadow object. ShadowProjector.Awake reads shadow, so the
            // field is set here along with the other inspector values.
            kick.physicalBallShadow = physicalBall.gameObject.AddComponent<ShadowProjector>();
            kick.physicalBallShadow.shadow = Make("Ball Shadow").transform;
            kick.animatedBallShadow = animatedBall.gameObject.AddComponent<ShadowProjector>();
            kick.animatedBallShadow.shadow = Make("Animated Ball Shadow").transform;
            // While enabled, MatchPosition copies the animated ball's position onto the physical
            // ball in each LateUpdate.
            kick.ballPositionMatcher = physicalBall.gameObject.AddComponent<MatchPosition>();
            kick.ballPositionMatcher.target = animatedBall.transform;
            kick.kickEffect = Make("Kick Effect", player.transform).AddComponent<ParticleSystem>();
            kick.localKickPosition = new Vector3(0f, 0.2f, 0.6f);
            kick.localReturnPosition = new Vector3(0f, 0.2f, 0.6f);
            kick.cameraShaker = shaker;
            kick.follower = follower;
            kick.cameraStates = new[] { 0 };
            kick.kickSpeed = 10f;
            var detector = player.GetComponent<KickDetector>();
            // The target tag matches the zombie's "Enemy" tag, and "Chase" is the name of the
            // zombie FSM's first state.
            detector.targetTag = "Enemy";
            detector.kickingStateNames = new System.Collections.Generic.List<string> { "Chase" };
            detector.targetUI = marker;
            player.GetComponent<DashExecutor>().states = new[] { "Locomotion" };
            var freestyle = player.GetComponent<FreestyleExecutor>();
            freestyle.states = new[] { "Locomotion" };
            freestyle.camera = follower;
            // The touch area passes pointer input to the three executors wired to it below.
            actions = Make("Touch Area", hud.transform).AddComponent<ActionControl>();
            actions.dashExecutor = player.GetComponent<DashExecutor>();
            actions.freestyleExecutor = freestyle;
            actions.kickExecutor = kick;

            var enemy = Make("Zombie", null, "Enemy");
            // The zombie stands 3 units ahead of the player's origin and 0.5 to the side, inside
            // the 10-unit sight distance set below.
            enemy.transform.position = new Vector3(0.5f, 0f, 3f);
            // The long-press line prints the name of the parent of the detector's closest
            // transform; for this head that parent is "Zombie".
            Make("Head", enemy.transform).transform.localPosition = new Vector3(0f, 1.7f, 0f);
            enemy.AddComponent<CapsuleCollider>();
            enemy.AddComponent<Animator>();
            enemy.AddComponent<NavMeshAgent>().speed = 2f;
            enemy.AddComponent<ScoreProperties>().points = 5;
            enemy.AddComponent<RenderersReference>().renderers = new[] { enemy.AddComponent<Renderer>() };
            enemyFsm = enemy.AddComponent<PlayMakerFSM>();
            // In "Chase" the zombie sets its animator speed from the agent, capped at 3. Every 0.5
            // s it checks for a "Player"-tagged object within 10 units. Its only way out is the
            // "Stun" event to "Killed", which has no actions or transitions.
            enemyFsm.AddState("Chase",
                new SetAnimatorSpeedFromAgent { session = sessionVariable, maximumSpeed = 3f },
                new GameObjectInSight { targetTag = "Player", offset = new Vector3(0f, 0.5f, 0f), distance = 10f, interval = 0.5f, session = sessionVariable, onSight = new FsmEvent("PlayerInSight") })
                .AddTransition("Stun", "Killed");
            enemyFsm.AddState("Killed");
            // The enemy FSM is the freestyle executor's only listener.
            freestyle.listeners = new[] { enemyFsm };

            coin = Make("Coin");
            // Each pickup reacts when the player's collider is sent to it as OnTriggerEnter near
            // the end of the scene.
            coin.AddComponent<CoinReward>().value = 10;
            battery = Make("Battery");
            battery.AddComponent<BatteryCharger>().charge = 5f;
            staminaPickup = Make("Energy");
            staminaPickup.AddComponent<StaminaCharger>().charge = 0.5f;

            var batteryImage = Make("Battery Bar", hud.transform).AddComponent<Image>();
            // The controller goes from "Start" to "Playing" on FINISHED, and from "Playing" to
            // "Game Over" on BatteryEmpty. "Game Over" has no transitions, so it is the last
            // state. The event named in BatteryStat matches that transition, so an empty battery
            // moves the state.
            controller = Make("Game Controller").AddComponent<PlayMakerFSM>();
            controller.AddState("Start",
                new StartGameSession { session = sessionVariable, battery = 15, continuePrice = 100, continueMultiplier = 1.5f, batteryAnimatorParameter = "Interval" },
                new UpdateWaveData { session = sessionVariable, increaseWaveNumber = true, increaseDayNumber = true, scoreMultiplier = 2 },
                new UpdateDayGoal { session = sessionVariable, dribbleGoal = 3, freestyleGoal = 5 })
                .AddTransition("FINISHED", "Playing");
            controller.AddState("Playing",
                new BatteryStat { session = sessionVariable, image = batteryImage, animatorParameter = "Interval", interval = 0.5f, batteryEmpty = new FsmEvent("BatteryEmpty") })
                .AddTransition("BatteryEmpty", "Game Over");
            controller.AddState("Game Over",
                new EndGameSession { session = sessionVariable, status = GameSession.GameStatus.BatteryEmpty },
                new UpdateScoreText { session = sessionVariable, textFieldScore = scoreText, textFieldCoins = coinsText });
        });

        // The first frame runs "Start"; the line printed next shows where the controller stands
        // and the session status.
        EngineHost.RunFrame(Frame);
        Console.WriteLine("Session: \"{0}\", status {1}", controller.ActiveStateName, session.status);
        Run(0.5f);

        var freestyler = player.GetComponent<FreestyleExecutor>();
        // Tap: a short touch with a small move. The print checks that freestyle runs and which
        // camera set is now active.
        Touch(actions, new Vector2(100f, 100f), new Vector2(102f, 100f), 0.1f);
        Console.WriteLine("Tap: freestyle running {0}, camera on \"{1}\"", freestyler.IsRunning(), follower.currentStateSetName);
        // Three freestyle scores are sent as animation events would send them, 0.2 s apart. After
        // another 0.5 s the print checks whether the freestyle ended on its own.
        for (int i = 0; i < 3; i++)
        {
            player.SendMessage("FreestyleScored");
            Run(0.2f);
        }
        Run(0.5f);
        Console.WriteLine("Freestyle: {0} kicks scored, cancelled by time: {1}", session.freestyleCounter, !freestyler.IsRunning());
        // After one more second, the camera set is printed again.
        Run(1f);
        Console.WriteLine("Camera back on \"{0}\"", follower.currentStateSetName);

        var stun = FsmVariables.GlobalVariables.GetFsmBool("PlayerCauseStun");
        // Swipe: 200 pixels in 0.2 s. The print reads the animator's "Dash" bool and the stamina
        // left.
        Touch(actions, new Vector2(100f, 100f), new Vector2(300f, 100f), 0.2f);
        Console.WriteLine("Swipe: dash trigger {0}, stamina {1:0.00}", player.GetComponent<Animator>().GetBool("Dash"), session.stamina);
        // This is the message the dash animation would send. The stun global is printed right
        // after it and again after one second.
        player.SendMessage("SetStunEnabled");
        Console.Write("Dash stun: {0}", stun.Value);
        Run(1f);
        Console.WriteLine(", then {0}", stun.Value);

        var kick = player.GetComponent<KickExecutor>();
        // Long press: held 1 s with a tiny move. PerformKick and BallReturned then follow as
        // animation events, 2 s apart. After 1.5 s more, the print shows where the physical ball
        // ended and whether kicking is allowed again.
        Touch(actions, new Vector2(100f, 100f), new Vector2(101f, 101f), 1f);
        Console.WriteLine("Long press: kicking {0} at \"{1}\"", kick.isKicking, player.GetComponent<KickDetector>().closest?.parent.name);
        player.SendMessage("PerformKick");
        Run(2f);
        player.SendMessage("BallReturned");
        Run(1.5f);
        Console.WriteLine("Kick: ball back at {0}, kicking re-enabled: {1}", kick.physicalBallRenderer.transform.position, !kick.isKicking);

        // The pickups are triggered by sending OnTriggerEnter with the player's collider, as
        // physics would on contact.
        var collider = player.GetComponent<Collider>();
        coin.SendMessage("OnTriggerEnter", collider);
        battery.SendMessage("OnTriggerEnter", collider);
        staminaPickup.SendMessage("OnTriggerEnter", collider);
        Run(1f);
        Console.WriteLine("Enemy: \"{0}\"; session: \"{1}\", battery {2:0.0}", enemyFsm.ActiveStateName, controller.ActiveStateName, session.batteryCurrent);

        // The battery drains until its empty event moves the session to its game over.
        var playing = 0f;
        // playing adds one Frame for each frame the controller stays in "Playing", so 90 frames
        // print as 1.5 s.
        for (; controller.ActiveStateName == "Playing"; playing += Frame) EngineHost.RunFrame(Frame);
        Console.WriteLine("Session: \"{0}\" after {1:0.0} s more", controller.ActiveStateName, playing);

        Console.WriteLine("Score {0} ({1}), stamina {2:0.00}, battery {3:0.0}/{4}, coins {5} ({6})",
            session.score, scoreText.text, session.stamina, session.batteryCurrent, session.batteryCharge, session.coins, coinsText.text);
        // Distinct keeps each event name once, in the order first seen.
        Console.WriteLine("Enemy FSM events: {0}", string.Join(", ", enemyFsm.Fsm.EventLog.Distinct()));
        Console.WriteLine("Controller FSM events: {0}", string.Join(", ", controller.Fsm.EventLog.Distinct()));
        // Social.reportedScores holds the scores reported to leaderboards, printed as name=value
        // pairs.
        Console.WriteLine("Status {0}; leaderboards: {1}", session.status, string.Join(", ", Social.reportedScores.Select(s => s.Key + "=" + s.Value)));
        // Reads the configuration file saved under persistentDataPath; File.ReadAllText throws
        // FileNotFoundException if nothing wrote gconf.dat.
        Console.WriteLine("Saved configuration: {0}", File.ReadAllText(Path.Combine(Application.persistentDataPath, "gconf.dat")));
    }

    private static void MenuScene()
    {
        // Assigned by the LoadScene callback and used after it returns.
        AudioSetter audio = null;
        ControlTypeSetter control = null;
        SensibilitySetter sensibility = null;
        EngineHost.LoadScene(() =>
        {
            Make("Menu Root").AddComponent<MenuRoot>();
            var settings = Make("Settings");
            audio = settings.AddComponent<AudioSetter>();
            audio.sfx = Make("Sound", settings.transform).AddComponent<Image>();
            audio.music = Make("Music", settings.transform).AddComponent<Image>();
            // AudioSetter swaps each icon between its on and off sprite; the sprites are named so
            // the printed names show the state.
            audio.sfxOn = new Sprite("SoundOn");
            audio.sfxOff = new Sprite("SoundOff");
            audio.musicOn = new Sprite("MusicOn");
            audio.musicOff = new Sprite("MusicOff");
            control = settings.AddComponent<ControlTypeSetter>();
            control.selectionIcons = new[] { Make("Type 1", settings.transform).AddComponent<Image>(), Make("Type 2", settings.transform).AddComponent<Image>() };
            sensibility = settings.AddComponent<SensibilitySetter>();
            sensibility.slider = Make("Sensibility", settings.transform).AddComponent<Slider>();
        });
        // Runs the settings components' first frame before they are changed.
        EngineHost.RunFrame(Frame);

        // Each toggle flips its setting once from the state it loaded with. Control type 2 is
        // shown by selectionIcons[1], the icon the print checks.
        audio.ToggleSfxState();
        audio.ToggleMusicState();
        control.SetControlType(2);
        sensibility.UpdateSensbility(0.8f);
        // One more frame runs after the changes, before the icons and configuration are read.
        EngineHost.RunFrame(Frame);

        Console.WriteLine("Icons: sound {0}, music {1}, control type 2 selected {2}", audio.sfx.sprite.name, audio.music.sprite.name, control.selectionIcons[1].gameObject.activeSelf);
        // The configuration object held by the audio setter is printed as JSON.
        Console.WriteLine("Configuration: {0}", JsonUtility.ToJson(audio.configurations));
    }

    private static void StoreScene()
    {
        PlayMakerFSM store = null;
        Transform canvas = null;
        // One FsmArray per tab, in the order skins, armors, belts, boots, consumables; list i is
        // shown by state "Display i".
        var lists = new[] { new FsmArray(), new FsmArray(), new FsmArray(), new FsmArray(), new FsmArray() };
        EngineHost.LoadScene(() =>
        {
            Make("Store Root").AddComponent<StoreRoot>();
            // Built with a RectTransform because the display action below casts the parent to
            // RectTransform, and that cast fails on a plain Transform.
            canvas = new GameObject("Items", typeof(RectTransform)).transform;
            // "Empty" sits among the item rows and is passed as emptyUI. It has no
            // StoreItemRenderer, so the listing below skips it.
            var empty = Make("Empty", canvas);

            // The row template: built with all its text, image and button parts, then deactivated
            // and handed to DisplayStoreItems as the prefab for pool "StoreItemsUI".
            var itemUI = Make("StoreItemUI");
            var renderer = itemUI.AddComponent<StoreItemRenderer>();
            renderer.title = MakeText("Title", itemUI.transform);
            renderer.description = MakeText("Description", itemUI.transform);
            renderer.price = MakeText("Price", itemUI.transform);
            renderer.icon = Make("Icon", itemUI.transform).AddComponent<Image>();
            renderer.equipped = Make("Equipped", itemUI.transform);
            renderer.featuredNew = Make("New", itemUI.transform);
            renderer.featuredSale = Make("Sale", itemUI.transform);
            renderer.featuredFree = Make("Free", itemUI.transform);
            renderer.speed = MakeText("Speed", itemUI.transform);
            renderer.protection = MakeText("Protection", itemUI.transform);
            renderer.stamina = MakeText("Stamina", itemUI.transform);
            renderer.battery = MakeText("Battery", itemUI.transform);
            renderer.kick = MakeText("Kick", itemUI.transform);
            renderer.duration = MakeText("Duration", itemUI.transform);
            renderer.buttonBuy = Make("Buy", itemUI.transform).AddComponent<Button>();
            renderer.buttonEquip = Make("Equip", itemUI.transform).AddComponent<Button>();
            itemUI.SetActive(false);

            store = Make("Store").AddComponent<PlayMakerFSM>();
            // "Load" fills the five lists, then moves on FINISHED to "Display 0".
            store.AddState("Load", new LoadStoreItems { skins = lists[0], armors = lists[1], belts = lists[2], boots = lists[3], consumables = lists[4] })
                .AddTransition("FINISHED", "Display 0");
            foreach (var list in lists)
            {
                var display = store.AddState("Display " + Array.IndexOf(lists, list),
                    new DisplayStoreItems { parent = (RectTransform)canvas, prefab = itemUI.transform, poolName = "StoreItemsUI", list = list, emptyUI = empty });
                // Every display state gets a "Show i" transition to every display, itself
                // included, so any tab can be sent from any tab.
                for (int tab = 0; tab < lists.Length; tab++) display.AddTransition("Show " + tab, "Display " + tab);
            }
        });
        // One frame runs "Load" and enters the first display.
        EngineHost.RunFrame(Frame);

        foreach (var list in lists)
        {
            // The event that the list's tab button sends.
            store.SendEvent("Show " + Array.IndexOf(lists, list));
            // The rows are read right after the event, without running a frame. Rows that have no
            // renderer or are inactive are dropped below.
            var shownItems = Enumerable.Range(0, canvas.childCount).Select(i => canvas.GetChild(i).GetComponent<StoreItemRenderer>());
            foreach (var shown in shownItems.Where(r => r != null && r.gameObject.activeSelf))
            {
                // Only active stat texts are listed, each as its object name and text.
                var stats = new[] { shown.speed, shown.protection, shown.stamina, shown.battery, shown.kick, shown.duration }
                    .Where(t => t.gameObject.activeSelf).Select(t => t.name + " " + t.text);
                Console.WriteLine("{0}: \"{1}\" price {2}{3}{4} [{5}]", shown.item.itemType, shown.title.text, shown.price.text,
                    shown.featuredSale.activeSelf ? ", on sale" : "", shown.featuredFree.activeSelf ? ", free" : "", string.Join(", ", stats));
            }
        }
    }

    private static void InitScene()
    {
        // The InitRoot's containers must bind GameConfiguration for the Resolve below to work.
        // First throws InvalidOperationException if ContextRoot.containers is empty.
        EngineHost.LoadScene(() => Make("Init Root").AddComponent<InitRoot>());
        var configurations = Adic.ContextRoot.containers.First().Resolve<GameConfiguration>();
        Console.WriteLine("Loaded configuration: {0}", JsonUtility.ToJson(configurations));
    }
}
