/*
 * Checks that loading a scene with one of the scene roots fills the dependency container. A game
 * scene must bind the camera and player transforms and inject both behaviours and PlayMaker
 * actions. The menu, store and init roots must load the saved configuration, or make a new one
 * when none is saved, and apply its mute flag. Each test builds its scene through the SceneTest
 * helpers and then reads the container back with Resolve, comparing by reference where identity
 * matters.
 */
using System;
using Belrorel.Framework.Behaviours.Cameras;
using Belrorel.Framework.Services;
using Belrorel.Framework.Services.Abstractions;
using Belrorel.ZombieDribble.Common.Constants;
using Belrorel.ZombieDribble.Common.ValueObjects;
using Belrorel.ZombieDribble.Game.Behaviours.Gameplay.Executors;
using Belrorel.ZombieDribble.Game.Services;
using Belrorel.ZombieDribble.Menu;
using Belrorel.ZombieDribble.Store;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SceneStartTests : SceneTest
    {
        [Fact]
        public void GameRootInjectsBehavioursAndActionsAndBindsTheSceneTransforms()
        {
            GameObject player = null;
            // The action is built outside LoadGame so the test keeps a reference to it; its
            // configurations field is read at the end to show that FSM actions get injected as
            // well as behaviours.
            var check = new CheckHighScore { session = SessionVariable() };
            LoadGame(() =>
            {
                player = MakePlayer();
                MakeFsm(check);
            });
            // The FSM made in the build starts on the next frame, so one frame is run before the
            // asserts.
            EngineHost.RunFrame(Frame);

            // Assert.Same checks reference identity: the container must hold the scene's own
            // transforms under the ids "Camera" and "Player".
            Assert.Same(Camera.main.transform, Resolve<Transform>("Camera"));
            Assert.Same(player.transform, Resolve<Transform>("Player"));
            Assert.Same(player.transform, Camera.main.GetComponent<HandcamFollow>().target);
            var freestyle = player.GetComponent<FreestyleExecutor>();
            Assert.Same(Session, freestyle.gameSession);
            Assert.Same(Resolve<ScoreIndicatorSpawner>(), freestyle.scoreIndicatorSpawner);
            Assert.Same(Resolve<IAudioPlayer>(), player.GetComponent<KickExecutor>().audioPlayer);
            Assert.Same(Resolve<GameConfiguration>(), check.configurations);
        }

        [Theory]
        [InlineData(typeof(MenuRoot))]
        [InlineData(typeof(StoreRoot))]
        [InlineData(typeof(InitRoot))]
        public void SceneRootsLoadTheSavedConfigurationAndItsMuteFlags(Type root)
        {
            // The configuration is written into the per-test data folder before the scene loads,
            // so the root can find it on start-up.
            new DataService().Save(GameFileName.CONFIGURATIONS, new GameConfiguration { highscore = 42, soundMuted = true });
            // AddComponent(Type) takes each root type from the theory data, and the root is made
            // inside the scene load.
            EngineHost.LoadScene(() => Make("Root").AddComponent(root));

            Assert.Equal(42, Resolve<GameConfiguration>().highscore);
            var audio = (AudioPlayer)Resolve<IAudioPlayer>();
            // The saved soundMuted flag is true, so playing a sound must leave the sound source's
            // played list empty.
            audio.PlaySound("Kick");
            Assert.Empty(audio.soundSource.played);
        }

        [Fact]
        public void WithNoSavedConfigurationANewOneIsUsed()
        {
            // No configuration was saved, so the root has to fall back to a new one; the asserts
            // pin its defaults of 0 total sessions and control type 1.
            EngineHost.LoadScene(() => Make("Root").AddComponent<InitRoot>());

            Assert.Equal(0, Resolve<GameConfiguration>().totalSessions);
            Assert.Equal(1, Resolve<GameConfiguration>().controlType);
        }
    }
}
