/*
 * Scene tests for the interface behaviours: the action icon, letter entry, the audio, control type
 * and sensibility setters, the store lists and item renderers, the player attribute display, and
 * the camera, marker, ball and shadow followers. Each test builds a small scene inside a LoadGame
 * or EngineHost.LoadScene callback and then drives it with frames, button invocations or direct
 * method calls before checking component state. Stored settings are seeded by writing a
 * GameConfiguration through DataService before the scene loads. They are read back through
 * Resolve<GameConfiguration>() or a fresh DataService load. The private helpers at the end build
 * the settings panel and a store item renderer, and compare texts and positions.
 */
using System.Linq;
using Belrorel.Framework.Behaviours.Cameras;
using Belrorel.Framework.Behaviours.UI;
using Belrorel.Framework.Services;
using Belrorel.Framework.Services.Abstractions;
using Belrorel.ZombieDribble.Common.Constants;
using Belrorel.ZombieDribble.Common.ValueObjects;
using Belrorel.ZombieDribble.Game.Behaviours.Gameplay.Executors;
using Belrorel.ZombieDribble.Game.Behaviours.UI;
using Belrorel.ZombieDribble.Menu;
using Belrorel.ZombieDribble.Settings.Behaviours;
using Belrorel.ZombieDribble.Store;
using Belrorel.ZombieDribble.Store.Behaviours;
using Belrorel.ZombieDribble.Store.ValueObjects;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class InterfaceTests : SceneTest
    {
        /// <summary>
        /// The freestyle executor appears in two entries with different icons, so the assertions
        /// can tell which entry was picked. A change of state shows only after Run(0.25f), never
        /// after a single frame, so the icon is rechecked on an interval rather than every frame.
        /// </summary>
        [Fact]
        public void ActionIconShowsTheFirstUsableActionOrTheLastRecheckedEachInterval()
        {
            GameObject player = null;
            ChangeActionIcon changer = null;
            Sprite dash = new Sprite("Dash"), freestyle = new Sprite("Freestyle"), kick = new Sprite("Kick");
            LoadGame(() =>
            {
                player = MakePlayer();
                var freestyler = player.GetComponent<FreestyleExecutor>();
                changer = Make<ChangeActionIcon>("Action Icon");
                changer.target = Make<Image>("Icon");
                changer.actions = new[]
                {
                    new ChangeActionIcon.ActionData { executor = player.GetComponent<DashExecutor>(), icon = dash },
                    new ChangeActionIcon.ActionData { executor = freestyler, icon = freestyle },
                    new ChangeActionIcon.ActionData { executor = freestyler, icon = kick }
                };
            });
            // Read only after LoadGame returns, because changer is assigned inside the load
            // callback.
            var icon = changer.target;
            EngineHost.RunFrame(Frame);
            Assert.Same(dash, icon.sprite);

            // Almost no stamina leaves the dash unusable, so after the next recheck the first
            // usable entry is the freestyle one.
            Session.stamina = 0.01f;
            Run(0.25f);
            Assert.Same(freestyle, icon.sprite);

            // One frame on the Kick state is not enough; the kick icon, the third entry, appears
            // only at the next recheck, even though it shares its executor with the second entry.
            player.GetComponent<Animator>().Play("Kick");
            EngineHost.RunFrame(Frame);
            Assert.Same(freestyle, icon.sprite);
            Run(0.25f);
            Assert.Same(kick, icon.sprite);

            // Running the shared freestyle executor brings the second entry's icon back at the
            // next recheck.
            changer.actions[1].executor.Execute();
            Run(0.25f);
            Assert.Same(freestyle, icon.sprite);
        }

        [Fact]
        public void LetterEnteringStartsOnAAndItsButtonsWrapThroughTheLetters()
        {
            LetterEntering letter = null;
            LoadGame(() =>
            {
                letter = Make<LetterEntering>("Letter");
                letter.label = Make<Text>("Label");
                letter.buttonNext = Make<Button>("Next");
                letter.buttonPrevious = Make<Button>("Previous");
            });
            EngineHost.RunFrame(Frame);
            Assert.Equal("A", letter.label.text);

            // The letters wrap both ways: from A, Previous gives Z, and two Next clicks go Z to A
            // to B.
            letter.buttonPrevious.onClick.Invoke();
            Assert.Equal("Z", letter.label.text);
            letter.buttonNext.onClick.Invoke();
            letter.buttonNext.onClick.Invoke();
            Assert.Equal("B", letter.label.text);
        }

        [Fact]
        public void AudioSetterShowsTheStoredFlagsAndItsTogglesMuteTheAudioPlayer()
        {
            // Only music is stored as muted, so the first frame shows SoundOn and MusicOff.
            Save(new GameConfiguration { musicMuted = true });
            var audio = LoadSettings();
            // Sound icon first, then music, joined by a space.
            string Icons() => audio.sfx.sprite.name + " " + audio.music.sprite.name;
            Assert.Equal("SoundOn MusicOff", Icons());

            // Cast to the concrete AudioPlayer so its sound and music sources can be inspected.
            var player = (AudioPlayer)Resolve<IAudioPlayer>();
            // Each toggle flips its own flag: sound becomes muted, so Kick is not played, and
            // music becomes unmuted while it keeps playing.
            audio.ToggleSfxState();
            audio.ToggleMusicState();
            player.PlaySound("Kick");
            Assert.True(Resolve<GameConfiguration>().soundMuted && !Resolve<GameConfiguration>().musicMuted);
            Assert.Empty(player.soundSource.played);
            Assert.True(player.musicSource.isPlaying && !player.musicSource.mute);
            Assert.Equal("SoundOff MusicOn", Icons());

            // Toggling back plays the sound once and leaves music playing but muted, rather than
            // stopped.
            audio.ToggleSfxState();
            audio.ToggleMusicState();
            player.PlaySound("Kick");
            Assert.Equal("Kick", player.soundSource.played.Single().name);
            Assert.True(player.musicSource.isPlaying && player.musicSource.mute);
            Assert.Equal("SoundOn MusicOff", Icons());
        }

        [Fact]
        public void ControlTypeSetterMarksTheStoredTypeAndBroadcastsAChangeThatCheckControlTypeReads()
        {
            ControlTypeSetter setter = null;
            PlayMakerFSM fsm = null;
            // Maps control type ids to events; a stored type of 2 should fire Swipe.
            var check = new CheckControlType
            {
                controlTypes = new[]
                {
                    new CheckControlType.ControlData { id = 1, onType = new FsmEvent("Buttons") },
                    new CheckControlType.ControlData { id = 2, onType = new FsmEvent("Swipe") }
                }
            };
            EngineHost.LoadScene(() =>
            {
                Make("Root").AddComponent<MenuRoot>();
                setter = Make<ControlTypeSetter>("Settings");
                setter.selectionIcons = new[] { Make<Image>("Type 1"), Make<Image>("Type 2") };
                fsm = Make<PlayMakerFSM>("Controls");
                // The FSM starts in Idle, so the check action runs only when the test switches to
                // Check; the empty log after the first frame shows nothing was broadcast while
                // loading.
                fsm.AddState("Idle");
                fsm.AddState("Check", check);
            });
            EngineHost.RunFrame(Frame);
            // Icons are indexed by type minus one, so with no stored configuration the first icon
            // marks type 1.
            Assert.Equal(new[] { true, false }, setter.selectionIcons.Select(i => i.gameObject.activeSelf));
            Assert.Empty(fsm.Fsm.EventLog);

            // SetControlType stores 2, activates icon index 1 and broadcasts ControlTypeChanged.
            // The check action then adds Swipe, the event of the entry with id 2, after it in the
            // log.
            setter.SetControlType(2);
            fsm.SetState("Check");
            Assert.Equal(2, Resolve<GameConfiguration>().controlType);
            Assert.Equal(new[] { "ControlTypeChanged", "Swipe" }, fsm.Fsm.EventLog);
            Assert.Equal(new[] { false, true }, setter.selectionIcons.Select(i => i.gameObject.activeSelf));
        }

        [Fact]
        public void SensibilitySliderShowsTheStoredValueAndStoresANewOne()
        {
            Save(new GameConfiguration { sensibility = 0.3f });
            var setter = LoadSettings().GetComponent<SensibilitySetter>();
            // The slider is filled from the stored configuration during the first frame, and
            // UpdateSensbility writes straight through to the resolved configuration.
            Assert.Equal(0.3f, setter.slider.value);

            setter.UpdateSensbility(0.8f);
            Assert.Equal(0.8f, Resolve<GameConfiguration>().sensibility);
        }

        [Fact]
        public void MenuChoicesReachTheGameSceneLoadedAfterItAndItsGameOverSavesThem()
        {
            // Both audio flags start unmuted, so one toggle each mutes both; type 3 and
            // sensibility 1.25 then replace the stored 2 and 3.
            Save(new GameConfiguration { controlType = 2, sensibility = 3f });
            var audio = LoadSettings();
            audio.ToggleSfxState();
            audio.ToggleMusicState();
            audio.GetComponent<ControlTypeSetter>().SetControlType(3);
            audio.GetComponent<SensibilitySetter>().UpdateSensbility(1.25f);

            // A playing session lets EndGameSession end it. Both actions run in one FSM, so
            // CheckControlType sees the newly set type and sends only Type 3.
            Session.status = GameSession.GameStatus.Playing;
            var controls = new[] { 2, 3 }.Select(id => new CheckControlType.ControlData { id = id, onType = new FsmEvent("Type " + id) }).ToArray();
            var fsm = RunActions(new CheckControlType { controlTypes = controls }, new EndGameSession { session = SessionVariable() });
            var player = (AudioPlayer)Resolve<IAudioPlayer>();
            player.PlaySound("Kick");
            Assert.True(player.soundSource.played.Count == 0 && player.musicSource.mute);
            Assert.Equal(new[] { "Type 3" }, fsm.Fsm.EventLog);
            // A fresh DataService reads the configurations file, so the tuple checks what the game
            // over saved, not only the configuration in memory.
            var saved = new DataService().Load<GameConfiguration>(GameFileName.CONFIGURATIONS);
            Assert.Equal((true, true, 3, 1.25f), (saved.soundMuted, saved.musicMuted, saved.controlType, saved.sensibility));
        }

        [Fact]
        public void StoreLoadsItsItemsAndDisplaysEachListOnPooledRenderers()
        {
            // Six lists: LoadStoreItems fills the first five, and the sixth stays empty to show
            // the empty state.
            var lists = Enumerable.Range(0, 6).Select(i => new FsmArray()).ToArray();
            PlayMakerFSM store = null;
            Transform canvas = null;
            GameObject empty = null;
            EngineHost.LoadScene(() =>
            {
                Make("Root").AddComponent<StoreRoot>();
                canvas = new GameObject("Items", typeof(RectTransform)).transform;
                empty = Make("Empty");
                // Built inactive, as a prefab; the display actions place renderers for it under
                // the canvas through the StoreItemsUI pool.
                var prefab = MakeItemRenderer();
                store = Make<PlayMakerFSM>("Store");
                store.AddState("Load", new LoadStoreItems { skins = lists[0], armors = lists[1], belts = lists[2], boots = lists[3], consumables = lists[4] });
                for (int i = 0; i < lists.Length; i++)
                    store.AddState("Display " + i, new DisplayStoreItems { parent = (RectTransform)canvas, prefab = prefab.transform, poolName = "StoreItemsUI", list = lists[i], emptyUI = empty });
            });
            EngineHost.RunFrame(Frame);
            // Skins load as Classic and Zombie, and each of the other four categories holds
            // exactly one item.
            Assert.Equal(new[] { "Classic", "Zombie" }, lists[0].Values.Select(v => ((StoreItem)v).name));
            Assert.Equal(new[] { "Helmet", "PowerBelt", "SpeedBoots", "EnergyDrink" }, lists.Skip(1).Take(4).Select(l => ((StoreItem)l.Values.Single()).name));

            store.SetState("Display 0");
            // Shown keeps only active children, so renderers switched off by an earlier display
            // are not counted.
            var skins = Shown(canvas);
            Assert.False(empty.activeSelf);
            Assert.Equal(new[] { "Classic", "Zombie" }, skins.Select(r => r.title.text));
            Assert.Equal("Blend in with the crowd.", skins[1].description.text);
            // Classic costs 0 and is flagged Free; Zombie, at 150, is flagged Sale and is the only
            // one showing speed, as +1.
            Assert.Equal(new[] { "0", "150" }, skins.Select(r => r.price.text));
            Assert.Equal(new[] { true, false }, skins.Select(r => r.featuredFree.activeSelf));
            Assert.Equal(new[] { false, true }, skins.Select(r => r.featuredSale.activeSelf));
            Assert.Equal(new[] { false, true }, skins.Select(r => r.speed.gameObject.activeSelf));
            Assert.Equal("+1", skins[1].speed.text);

            store.SetState("Display 1");
            Assert.Equal("+2", Shown(canvas).Single().protection.text);
            store.SetState("Display 4");
            var drink = Shown(canvas).Single();
            Assert.Equal(new[] { "25%", "20%", "+1" }, Texts(drink.stamina, drink.battery, drink.duration));
            // Two skins, then one armor, then one drink were displayed, yet the canvas holds only
            // two children: renderers are reused rather than made anew for each display.
            Assert.Equal(2, canvas.childCount);

            // The sixth list is empty, so no renderer stays active and the empty object is
            // switched on.
            store.SetState("Display 5");
            Assert.True(empty.activeSelf);
            Assert.Empty(Shown(canvas));
        }

        [Fact]
        public void StoreItemStatisticsShowSignedNumbersOrPercentagesAndHideZeros()
        {
            StoreItemRenderer ui = null;
            EngineHost.LoadScene(() =>
            {
                Make("Root").AddComponent<StoreRoot>();
                ui = MakeItemRenderer();
            });
            // MakeItemRenderer leaves the renderer inactive, so it is activated before an item is
            // assigned.
            ui.gameObject.SetActive(true);
            var item = ScriptableObject.CreateInstance<StoreItem>();
            item.name = "Helmet";
            // With the default value kinds, speed, stamina and kick print as signed numbers and
            // battery as a percentage.
            item.attributes = new StoreItemAttributes { speed = 3, stamina = 4, battery = 30, kick = 12 };
            ui.item = item;
            Assert.Equal(new[] { "+3", "+4", "30%", "+12" }, Texts(ui.speed, ui.stamina, ui.battery, ui.kick));

            // Setting the value kinds swaps those formats: a percentage stamina prints 15% and a
            // multiplier battery prints +5, while speed and kick, now zero, are hidden.
            item.attributes = new StoreItemAttributes { stamina = 15, staminaValue = AttributeValue.Percentage, battery = 5, batteryValue = AttributeValue.Multiplier };
            ui.item = item;
            Assert.Equal(new[] { "15%", "+5" }, Texts(ui.stamina, ui.battery));
            Assert.False(ui.speed.gameObject.activeSelf || ui.kick.gameObject.activeSelf);
        }

        [Fact]
        public void PlayerAttributesShowTheSavedAttributesAndCoins()
        {
            Save(new GameConfiguration { attributes = new PlayerAttributes { speed = 1, protection = 2, stamina = 3, kick = 4, coins = 250 } });
            var display = new DisplayPlayerAttributes();
            EngineHost.LoadScene(() =>
            {
                Make("Root").AddComponent<StoreRoot>();
                display.fieldSpeed = Make<Text>("Speed"); display.fieldProtection = Make<Text>("Protection");
                display.fieldStamina = Make<Text>("Stamina"); display.fieldKick = Make<Text>("Kick"); display.fieldCoins = Make<Text>("Coins");
                Make<PlayMakerFSM>("Attributes").AddState("Display", display);
            });
            // During the first frame the display action copies the saved attributes and coins into
            // its five text fields.
            EngineHost.RunFrame(Frame);
            Assert.Equal(new[] { "1", "2", "3", "4", "250" }, Texts(display.fieldSpeed, display.fieldProtection, display.fieldStamina, display.fieldKick, display.fieldCoins));
        }

        [Fact]
        public void CameraFollowsAndShakesWhileMarkerBallAndShadowFollowTheirTargets()
        {
            GameObject player = null;
            UIFollowTarget marker = null;
            LoadGame(() =>
            {
                player = MakePlayer();
                player.transform.position = new Vector3(2f, 0f, 4f);
                player.GetComponent<KickExecutor>().animatedBallRenderer.transform.localPosition = new Vector3(0f, 0.5f, 0.4f);
                marker = Make<UIFollowTarget>("Marker");
                marker.target = Make("Target").transform;
                marker.target.position = new Vector3(3f, 1f, 0f);
            });
            var camera = Camera.main.transform;
            var follower = camera.GetComponent<HandcamFollow>();
            var kick = player.GetComponent<KickExecutor>();
            var shadow = kick.animatedBallShadow.shadow;
            EngineHost.RunFrame(Frame);
            // The player stands at (2,0,4), so the camera is lerped from the origin towards an
            // offset of (0,6,-6) by a factor of Frame times 3, and it faces the player.
            Near(Vector3.Lerp(Vector3.zero, new Vector3(2f, 6f, -2f), Frame * 3f), camera.position);
            Near((player.transform.position - camera.position).normalized, camera.forward);
            Assert.True(marker.GetComponent<Image>().enabled && shadow.gameObject.activeSelf);
            // The marker sits 0.5 above its target at (3,1,0). The physical ball takes the
            // animated ball's local offset (0,0.5,0.4) from the player, giving (2,0.5,4.4), and
            // the shadow drops that to the ground.
            Near(new Vector3(3f, 1.5f, 0f), marker.transform.position);
            Near(new Vector3(2f, 0.5f, 4.4f), kick.physicalBallRenderer.transform.position);
            Near(new Vector3(2f, 0f, 4.4f), shadow.position);

            Run(2.4f);
            // With the extra one-second wait the first state is still current at 3.4 seconds, and
            // the second state is current by 4.2 seconds.
            follower.WaitOnCurrentState(1f);
            Run(1f);
            Assert.Equal(0, follower.currentStateSet.stateIndex);
            Run(0.8f);
            Assert.Equal(1, follower.currentStateSet.stateIndex);

            // With no delay the set switches at once, and after 5 seconds the camera settles at
            // (2,2,1), an offset of (0,2,-3) from the player.
            follower.ChangeStateSet("Freestyle", 0);
            Run(5f);
            Assert.Equal("Freestyle", follower.currentStateSetName);
            Near(new Vector3(2f, 2f, 1f), camera.position);

            // With a delay of 1 the switch lands between 0.5 and 1.1 seconds and starts on the
            // given state index 1.
            follower.ChangeStateSet("Default", 1, 1f);
            Run(0.5f);
            Assert.Equal("Freestyle", follower.currentStateSetName);
            Run(0.6f);
            Assert.Equal("Default", follower.currentStateSetName);
            Assert.Equal(1, follower.currentStateSet.stateIndex);

            // An immediate change made during a pending delayed one wins: a second after it the
            // set is still Default, not the delayed Freestyle.
            follower.ChangeStateSet("Freestyle", 0, 1f);
            Run(0.5f);
            follower.ChangeStateSet("Default", 0);
            Run(1f);
            Assert.Equal("Default", follower.currentStateSetName);

            // Clearing the target hides the marker image, and disabling the shadow follower hides
            // the shadow. Disabling the camera follower leaves only the shake to move the camera.
            marker.target = null;
            kick.animatedBallShadow.enabled = false;
            follower.enabled = false;
            var rest = camera.position;
            kick.cameraShaker.Shake(0.5f);
            EngineHost.RunFrame(Frame);
            Assert.False(marker.GetComponent<Image>().enabled || shadow.gameObject.activeSelf);
            // The shake moves the camera by at most 0.2, and 0.6 seconds later, past the
            // 0.5-second shake, it is back at rest.
            Assert.InRange((camera.position - rest).magnitude, 1e-4f, 0.2f);
            Run(0.6f);
            Near(rest, camera.position);
        }

        /// <summary>Loads a menu scene whose settings panel holds the audio, control type and sensibility setters, and
        /// runs its first frame.</summary>
        private static AudioSetter LoadSettings()
        {
            AudioSetter audio = null;
            EngineHost.LoadScene(() =>
            {
                Make("Root").AddComponent<MenuRoot>();
                audio = Make<AudioSetter>("Settings");
                audio.sfx = Make<Image>("Sound");
                audio.music = Make<Image>("Music");
                audio.sfxOn = new Sprite("SoundOn"); audio.sfxOff = new Sprite("SoundOff");
                audio.musicOn = new Sprite("MusicOn"); audio.musicOff = new Sprite("MusicOff");
                // Three icons here, for control types 1 to 3.
                audio.gameObject.AddComponent<ControlTypeSetter>().selectionIcons = new[] { Make<Image>("Type 1"), Make<Image>("Type 2"), Make<Image>("Type 3") };
                audio.gameObject.AddComponent<SensibilitySetter>().slider = Make<Slider>("Sensibility");
            });
            EngineHost.RunFrame(Frame);
            return audio;
        }

        /// <summary>
        /// Tests call this before loading a scene, so the scene reads the seeded configuration.
        /// </summary>
        private static void Save(GameConfiguration configuration) => new DataService().Save(GameFileName.CONFIGURATIONS, configuration);

        private static string[] Texts(params Text[] texts) => texts.Select(t => t.text).ToArray();

        /// <summary>
        /// Tolerance of 0.001 on the distance; the failure message shows both vectors.
        /// </summary>
        private static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 1e-3f, expected + " != " + actual);

        /// <summary>
        /// Walks the direct children by index in sibling order and keeps the active ones.
        /// </summary>
        private static StoreItemRenderer[] Shown(Transform parent) => Enumerable.Range(0, parent.childCount).Select(parent.GetChild)
                .Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<StoreItemRenderer>()).ToArray();

        /// <summary>
        /// Builds a store item renderer with a child object for each field, all parented under its
        /// own transform. It serves as the display actions' prefab and as a standalone renderer.
        /// </summary>
        private static StoreItemRenderer MakeItemRenderer()
        {
            var r = Make<StoreItemRenderer>("StoreItemUI");
            var p = r.transform;
            Text T(string name) => Make<Text>(name, p);
            GameObject G(string name) => Make(name, p);
            r.title = T("Title"); r.description = T("Description"); r.price = T("Price");
            r.icon = Make<Image>("Icon", p);
            r.equipped = G("Equipped"); r.featuredNew = G("New"); r.featuredSale = G("Sale"); r.featuredFree = G("Free");
            r.speed = T("Speed"); r.protection = T("Protection"); r.stamina = T("Stamina");
            r.battery = T("Battery"); r.kick = T("Kick"); r.duration = T("Duration");
            r.buttonBuy = Make<Button>("Buy", p);
            r.buttonEquip = Make<Button>("Equip", p);
            // Left inactive, as a prefab would be; a test that uses it directly activates it
            // itself.
            r.gameObject.SetActive(false);
            return r;
        }
    }
}
