/*
 * Exercises scene components outside the map flow: the audio channels and their source pool, the
 * message, alert and life popups, stars, inventory equipment and slots, the preview viewport,
 * small helpers and answer-feedback colours. Most tests open a Session with a player, then build
 * or load objects and step frames or seconds so that start-up code, timed reveals and deferred
 * destroys can run. Objects built in code are created inactive and wired before SetActive(true),
 * so their components find the fields already set when they wake.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.Session;
using static Play.Build;

namespace Game.Tests
{
    public class PartsTests
    {
        /// <summary>
        /// Popups ends with a slash so it can be joined into paths, so it is trimmed here to name
        /// the popup root object itself.
        /// </summary>
        static PopupControlBehaviour PopupControl { get { return Get<PopupControlBehaviour>(Popups.TrimEnd('/')); } }

        [Fact]
        public void AClipPlaysOnItsChannelAndPausesMutesAndResets()
        {
            using (Session s = new Session("Monica"))
            {
                AudioManager audio = AudioManager.Instance;
                // Music is started first so its playback time can later be compared with an
                // effect's while audio is paused.
                AudioSource music = audio.Play(audio.Data.GameTheme);
                AudioSource first = audio.Play(audio.Data.NormalCorrect);
                AudioSource second = audio.Play(audio.Data.NormalWrong);
                // Two effects played back to back get distinct sources.
                Assert.NotSame(first, second);
                Assert.Contains("audio: wrong", s.Played);
                // The pitch argument applies only to the returned source; the clip's own pitch
                // stays at 1.
                AudioSource pitched = audio.Play(audio.Data.NormalCorrect, 1.5f);
                Assert.Equal(1.5f, pitched.pitch);
                Assert.Equal(1f, audio.Data.NormalCorrect.pitch);
                // Both a null clip and an empty clip return null rather than a source.
                Assert.Null(audio.Play(null));
                Assert.Null(audio.Play(new GameAudioClip()));

                // Effects play on channel 1, so while it is muted LaunchAnswer leaves no launch
                // entry in Played.
                audio.SetChannelMute(1, true);
                audio.Play(audio.Data.LaunchAnswer);
                Assert.DoesNotContain("audio: launch", s.Played);
                audio.SetChannelMute(1, false);

                // Pause pauses the global listener and halves its volume.
                audio.Pause();
                Assert.True(AudioListener.pause);
                Assert.Equal(0.5f, AudioListener.volume);
                Assert.Equal(2, s.Played.Split("audio: game_theme").Length - 1);
                // An effect started while paused reports isPlaying, yet its time stays 0 after
                // half a second, while the music has already advanced.
                AudioSource effect = audio.Play(audio.Data.NormalCorrect);
                s.Wait(0.5f);
                Assert.True(effect.isPlaying);
                Assert.Equal(0, effect.time);
                Assert.True(music.time > 0);
                // Reset unpauses at full volume and stops effects, but leaves the music playing.
                audio.Reset();
                Assert.False(AudioListener.pause);
                Assert.Equal(1f, AudioListener.volume);
                Assert.False(effect.isPlaying);
                Assert.True(music.isPlaying);
            }
        }

        [Fact]
        public void ABusyChannelGivesItsOldestSource()
        {
            using (Session s = new Session("Monica"))
            {
                AudioManager audio = AudioManager.Instance;
                List<AudioSource> sources = new List<AudioSource>();
                // Four sources are taken one frame apart and are all distinct, so the fifth
                // request reuses sources[0], the oldest of them.
                for (int i = 0; i < 4; i++)
                {
                    sources.Add(audio.Play(audio.Data.NormalCorrect));
                    s.Frame();
                }
                Assert.Equal(4, sources.Distinct().Count());
                Assert.Same(sources[0], audio.Play(audio.Data.NormalWrong));
            }
        }

        [Fact]
        public void AMessagePopupLaysOutItsPartsAndItsButtonsRunTheirDelegateAndClose()
        {
            using (Session s = new Session("Monica"))
            {
                GameObject pressed = null;
                // The coin image carries a count and a label (10, "coins") while the life image
                // has neither, so only the first image gets a visible "10 coins" label.
                List<ImageInfo> images = new List<ImageInfo> { new ImageInfo("coin", 10, "coins"), new ImageInfo("life") };
                // Arguments are the title, text, first button label and delegate, second label and
                // delegate, images, and a final flag; the layout is checked after one frame.
                PopupControl.ShowPopup("Reward", "You won", "OK", b => pressed = b, "Later", null, images, true);
                s.Frame();
                string popup = Popups + "Popup(Clone)/";
                Assert.Equal("Reward", Get<UILabel>(popup + "Title").text);
                Assert.Equal("You won", Get<UILabel>(popup + "Text/Label").text);
                Assert.Equal("OK", Get<UILabel>(popup + "Button1/Label").text);
                // The buttons stack with Button1 above Button2, and the scale, position and grid
                // values that follow are pinned exactly.
                Assert.True(Find(popup + "Button1").transform.localPosition.y > Find(popup + "Button2").transform.localPosition.y);
                Assert.Equal(101, Find(popup + "Button1/Background").transform.localScale.x);
                Assert.Equal(316, Find(popup + "CloseButton").transform.localPosition.x);
                Transform grid = Find(popup + "Images").transform;
                Assert.Equal(-60, grid.localPosition.x);
                Assert.Equal(120, grid.GetChild(1).localPosition.x);
                Assert.Equal("10 coins", grid.GetChild(0).Find("Label").GetComponent<UILabel>().text);
                Assert.False(grid.GetChild(1).Find("Label").GetComponent<UILabel>().enabled);
                Assert.Equal(new Vector3(120, 80, 2), grid.GetChild(0).Find("Sprite").localScale);

                // Button2 has a null delegate but still closes the popup.
                s.Tap(popup + "Button2");
                Assert.Null(Find(Popups + "Popup(Clone)"));
                // With null text and no second button, Button1 still works, and its delegate
                // receives the pressed button object.
                PopupControl.ShowPopup("Reward", null, "OK", b => pressed = b, null, null, null, false);
                s.Tap(popup + "Button1");
                Assert.Equal("Button1", pressed.name);
                Assert.Null(Find(Popups + "Popup(Clone)"));
                Assert.Equal(0, s.Errors);
            }
        }

        [Fact]
        public void APopupShrinksAWideTitleAndKeepsItsTextBoxAtTheMinimum()
        {
            using (Session s = new Session("Monica"))
            {
                // A 1520-character title is scaled to half width, and the short text keeps the
                // text box at height 100 with its label at y -49.5.
                PopupControl.ShowPopup(new string('x', 1520), "Hi", null, null, null, null, null, true);
                string popup = Popups + "Popup(Clone)/";
                Assert.Equal(0.5f, Find(popup + "Title").transform.localScale.x);
                Assert.Equal(100, Find(popup + "Text/Base").transform.localScale.y);
                Assert.Equal(-49.5f, Find(popup + "Text/Label").transform.localPosition.y);
                // With no first button label there is no Button1, but the close button remains.
                Assert.False(Find(popup + "Button1") != null);
                Assert.NotNull(Find(popup + "CloseButton"));
            }
        }

        [Fact]
        public void AnAlertRunsItsButtonsAndItsDestroyAndResumeCallbacks()
        {
            using (Session s = new Session("Monica"))
            {
                GameObject pressed = null, resumed = null;
                bool gone = false;
                // The alert is returned so OnResume can be attached; the final callback has run
                // once Button1 closes the alert.
                UIAlertPopup alert = PopupControl.ShowAlertPopup("Quit?", "Leave now?", "Yes", b => pressed = b, "No", null, () => gone = true);
                alert.OnResume = go => resumed = go;
                string popup = Popups + "AlertPopup(Clone)/Popup/";
                Assert.Equal("Quit?", Get<UILabel>(popup + "Title/Label").text);
                Assert.NotNull(Find(popup + "Menu/Button2"));
                // Layout is read only after 0.1 s, when Base is 120 high and Button1 sits at y
                // -20.
                s.Wait(0.1f);
                Assert.Equal(120, Get<UISprite>(popup + "Base").height);
                Assert.Equal(-20, Find(popup + "Menu/Button1").transform.localPosition.y);
                // Resuming from pause (OnApplicationPause with false) passes the alert's own
                // object to OnResume.
                alert.SendMessage("OnApplicationPause", false);
                Assert.Same(alert.gameObject, resumed);
                s.Tap(popup + "Menu/Button1");
                Assert.Same(alert.gameObject, pressed);
                Assert.True(gone);

                // An empty second label counts as absent, so Button2 is left out and Button1 moves
                // to x 0.
                PopupControl.ShowAlertPopup("Saved", "Done", "OK", null, "", null, null);
                Assert.Null(Find(popup + "Menu/Button2"));
                Assert.Equal(0, Find(popup + "Menu/Button1").transform.localPosition.x);
            }
        }

        [Fact]
        public void TheLifePopupShowsInFrontInItsRetryStateWhenAsked()
        {
            using (Session s = new Session("Monica"))
            {
                // The retry variant sits at z -400, in front; asking with false hides its Retry
                // child.
                GameObject retry = PopupControl.ShowLifePopup(true);
                Assert.Equal(-400, retry.transform.localPosition.z);
                Assert.True(retry.transform.Find("Retry").gameObject.activeSelf);
                Assert.False(PopupControl.ShowLifePopup(false).transform.Find("Retry").gameObject.activeSelf);
                Assert.Equal(0, s.Errors);
            }
        }

        [Fact]
        public void StarsShowTheirTexturesAndAppearOneByOne()
        {
            using (Session s = new Session("Monica"))
            {
                // The root stays inactive while StarsLogic and StarSystemController are wired, so
                // their start-up code finds the textures, stars and Animators already in place.
                GameObject root = new GameObject("Stars");
                root.SetActive(false);
                StarsLogic logic = root.AddComponent<StarsLogic>();
                logic.StarObtained = Resources.Load<Texture2D>("Textures/star_on");
                logic.StarMissing = Resources.Load<Texture2D>("Textures/star_off");
                logic.stars = new[] { Child(root, "A").AddComponent<UITexture>(), Child(root, "B").AddComponent<UITexture>(), Child(root, "C").AddComponent<UITexture>() };
                logic.StarsAchieved = 2;
                StarSystemController controller = root.AddComponent<StarSystemController>();
                // The clip array is empty, and the private stars field is filled through Set with
                // the same objects, each given an Animator.
                controller.StarShowUpClips = new AudioClip[0];
                Set(controller, "stars", logic.stars.Select(t => { t.gameObject.AddComponent<Animator>(); return t.gameObject; }).ToArray());
                root.SetActive(true);
                // Activation hides every star; one frame later the first StarsAchieved (2)
                // textures read star_on and the rest read star_off.
                Assert.False(logic.stars[0].gameObject.activeSelf);
                s.Frame();
                Assert.Equal(new[] { "star_on", "star_on", "star_off" }, logic.stars.Select(t => t.mainTexture.name));

                // Stars appear one at a time: the first by 0.55 s, the second by 1.05 s, and the
                // third is still hidden at 2.05 s.
                controller.GoToStarTrigger(2);
                s.Wait(0.55f);
                Assert.True(logic.stars[0].gameObject.activeSelf);
                Assert.False(logic.stars[1].gameObject.activeSelf);
                s.Wait(0.5f);
                Assert.True(logic.stars[1].gameObject.activeSelf);
                s.Wait(1f);
                Assert.False(logic.stars[2].gameObject.activeSelf);
            }
        }

        /// <summary>
        /// Looked up afresh on each use.
        /// </summary>
        static InvEquipment Equipment { get { return Get<InvEquipment>("Inventory/Character"); } }

        [Fact]
        public void ItemsAreEquippedAtTheirPointsAndSlotsSwapThem()
        {
            using (Session s = new Session("Monica"))
            {
                // Loading the inventory puts a sword clone in the right hand and a shield clone in
                // the left, and leaves no EquipItems component on the character.
                s.Load("Inventory");
                Assert.NotNull(Find("Inventory/Character/RightHand/Sword(Clone)"));
                Assert.NotNull(Find("Inventory/Character/LeftHand/Shield(Clone)"));
                Assert.Null(Equipment.GetComponent<EquipItems>());

                // The before array is indexed by slot value minus 1, so the test relies on Weapon,
                // Shield and Body being 1, 2 and 3.
                InvGameItem[] before = { Equipment.GetItem(InvBaseItem.Slot.Weapon), Equipment.GetItem(InvBaseItem.Slot.Shield), Equipment.GetItem(InvBaseItem.Slot.Body) };
                s.Tap("Inventory/EquipRandom");
                // Single requires EquipRandom to change exactly one of the three slots, and that
                // slot's attachment point must then hold the new item's model clone.
                InvBaseItem.Slot changed = new[] { InvBaseItem.Slot.Weapon, InvBaseItem.Slot.Shield, InvBaseItem.Slot.Body }.Single(slot => Equipment.GetItem(slot) != before[(int)slot - 1]);
                InvAttachmentPoint point = Equipment.GetComponentsInChildren<InvAttachmentPoint>().Single(p => p.slot == changed);
                Assert.Equal(Equipment.GetItem(changed).baseItem.name + "(Clone)", point.transform.GetChild(0).name);

                InvGameItem sword = Equipment.GetItem(InvBaseItem.Slot.Weapon);
                // Tapping the weapon slot moves the sword into the static held item and removes
                // its model from the hand.
                s.Tap("Inventory/WeaponSlot");
                Assert.Same(sword, UIItemSlot.held);
                Assert.Null(Find("Inventory/Character/RightHand").transform.Find(sword.baseItem.name + "(Clone)"));
                // Dropping the sword on the empty storage slot clears held, and the slot's label
                // shows the item name a frame later.
                s.Tap("Inventory/StorageSlot");
                Assert.Null(UIItemSlot.held);
                s.Frame();
                Assert.Equal(sword.name, Get<UILabel>("Inventory/StorageSlot/Label").text);
                // Picking the sword back up and tapping the weapon slot re-equips the same
                // instance.
                s.Tap("Inventory/StorageSlot");
                s.Tap("Inventory/WeaponSlot");
                Assert.Same(sword, Equipment.GetItem(InvBaseItem.Slot.Weapon));
                Assert.Null(UIItemSlot.held);
            }
        }

        [Fact]
        public void AnUnknownItemIsWarnedAboutAndASlotWithoutEquipmentHandsTheItemBack()
        {
            using (Session s = new Session("Monica"))
            {
                s.Load("Inventory");
                // Console.Error is swapped for a StringWriter to capture the warning, then
                // restored right after the frame.
                TextWriter error = System.Console.Error;
                StringWriter log = new StringWriter();
                System.Console.SetError(log);
                // ID 99 is not resolved by the database, so the EquipItems added here logs a
                // warning on the next frame.
                Equipment.gameObject.AddComponent<EquipItems>().itemIDs = new[] { 99 };
                s.Frame();
                System.Console.SetError(error);
                Assert.Contains("Can't resolve the item ID of 99", log.ToString());

                // Slots on bare objects have no equipment behind them, so tapping them leaves held
                // unchanged; held is static, so it is cleared at the end.
                InvGameItem held = new InvGameItem(3, InvDatabase.FindByID(3));
                UIItemSlot.held = held;
                UICamera.Tap(new GameObject("Loose").AddComponent<UIEquipmentSlot>().gameObject);
                UICamera.Tap(new GameObject("Loose").AddComponent<UIStorageSlot>().gameObject);
                Assert.Same(held, UIItemSlot.held);
                UIItemSlot.held = null;
            }
        }

        [Fact]
        public void TheViewportFollowsItsMarkers()
        {
            using (Session s = new Session("Monica"))
            {
                s.Load("Inventory");
                // The preview camera's rect and orthographic size follow marker transforms: after
                // one frame, moving BottomRight to (5, -1, 0) lowers rect.y from 0.5 to 0.4 and
                // raises the size from 0.3 to 0.4.
                Camera preview = Get<Camera>("Inventory/Preview");
                Assert.Equal(0.65f, preview.rect.x, 4);
                Assert.Equal(0.5f, preview.rect.y, 4);
                Assert.Equal(0.225f, preview.rect.width, 4);
                Assert.Equal(0.3f, preview.orthographicSize, 4);
                Find("Inventory/BottomRight").transform.position = new Vector3(5, -1, 0);
                s.Frame();
                Assert.Equal(0.4f, preview.rect.y, 4);
                Assert.Equal(0.4f, preview.orthographicSize, 4);
            }
        }

        [Fact]
        public void DestroySelfRemovesItsObjectAndTheBoostShowsCheckOrPlus()
        {
            using (Session s = new Session("Monica"))
            {
                // Built inactive so the Check and Plus children exist before BoostButtonBehaviour
                // wakes; setting Check to true shows Check and hides Plus, and false does the
                // reverse.
                GameObject boost = new GameObject("Boost");
                boost.SetActive(false);
                Child(boost, "Check");
                Child(boost, "Plus");
                BoostButtonBehaviour button = boost.AddComponent<BoostButtonBehaviour>();
                boost.AddComponent<DestroySelf>();
                boost.SetActive(true);
                button.Check = true;
                Assert.True(boost.transform.Find("Check").gameObject.activeSelf);
                Assert.False(boost.transform.Find("Plus").gameObject.activeSelf);
                button.Check = false;
                Assert.False(boost.transform.Find("Check").gameObject.activeSelf);
                Assert.True(boost.transform.Find("Plus").gameObject.activeSelf);

                // Removal is deferred: the object survives the call and compares equal to null
                // only after the next frame.
                boost.GetComponent<DestroySelf>().SelfDestroy();
                Assert.True(boost != null);
                s.Frame();
                Assert.True(boost == null);
            }
        }

        [Fact]
        public void ThePromotionCounterFiresOnTheLastStepOfEachGrowingCycle()
        {
            using (Session s = new Session("Monica"))
            {
                // Starting from counter 3 and loop 5, two controllers that enable with the
                // promotion check leave the counter at 0 and the loop at 7.
                PopupControlBehaviour.PromotionalCounter = 3;
                PopupControlBehaviour.PromotionalLoop = 5;
                for (int i = 0; i < 2; i++)
                {
                    GameObject control = new GameObject("Control");
                    control.SetActive(false);
                    PopupControlBehaviour popups = control.AddComponent<PopupControlBehaviour>();
                    popups.GenericPopups = new GameObject[0];
                    popups.HasCheckPromotionPopup = true;
                    control.SetActive(true);
                }
                Assert.Equal(7, PopupControlBehaviour.PromotionalLoop);
                Assert.Equal(0, PopupControlBehaviour.PromotionalCounter);
            }
        }

        [Fact]
        public void FeedbackColoursInvertTheAnswersColourAndWhiteGetsARandomOne()
        {
            // ComplementColor maps each of r, g and b to 1 minus its value and keeps alpha, so
            // (0.25, 0.5, 0.75) becomes (0.75, 0.5, 0.25); a random colour has at least one
            // channel at 1 and full alpha.
            Assert.Equal(new Color(0.75f, 0.5f, 0.25f, 0.5f), ActivityUtil.ComplementColor(new Color(0.25f, 0.5f, 0.75f, 0.5f)));
            Color random = ActivityUtil.RandomColor();
            Assert.Contains(1f, new[] { random.r, random.g, random.b });
            Assert.Equal(1f, random.a);

            using (Session s = new Session("Monica"))
            {
                GameObject answer = new GameObject("Answer");
                TextMesh text = answer.AddComponent<TextMesh>();
                text.color = new Color(0.25f, 0.5f, 0.75f);
                // Once both exist, the SpriteRenderer's colour wins over the TextMesh's, and an
                // object with neither gives white.
                Assert.Equal(text.color, ActivityUtil.GetColorFromGameObject(answer));
                answer.AddComponent<SpriteRenderer>().color = new Color(1, 0, 0, 0.5f);
                Assert.Equal(new Color(1, 0, 0, 0.5f), ActivityUtil.GetColorFromGameObject(answer));
                Assert.Equal(Color.white, ActivityUtil.GetColorFromGameObject(new GameObject("Plain")));

                CorrectAnswerFeedbackFactory factory = new GameObject("Factory").AddComponent<CorrectAnswerFeedbackFactory>();
                // The factory spawns its prefab at the answer's position, tinted with the
                // complement of the answer's colour, so red (1, 0, 0, 0.5) gives cyan (0, 1, 1,
                // 0.5).
                factory.goodFeedbackPrefab = Host.Prefab("Burst");
                factory.goodFeedbackPrefab.AddComponent<SpriteRenderer>();
                factory.OnPressCorrectAnswer(answer.transform);
                Assert.Equal(new Color(0, 1, 1, 0.5f), Find("Burst(Clone)").GetComponent<SpriteRenderer>().color);
                Assert.Equal(answer.transform.position, Find("Burst(Clone)").transform.position);
                // With the sprite removed and the text white, the colour comes from the white
                // case; the assert only rules out black, which is white's complement.
                Object.Destroy(answer.GetComponent<SpriteRenderer>());
                Object.Destroy(Find("Burst(Clone)"));
                text.color = Color.white;
                s.Frame();
                factory.OnPressCorrectAnswer(answer.transform);
                Assert.NotEqual(new Color(0, 0, 0), Find("Burst(Clone)").GetComponent<SpriteRenderer>().color);
            }
        }
    }
}
