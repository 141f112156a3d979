/*
 * Drives the map scene through a Session, tapping objects by their hierarchy path and asserting on
 * the resulting popups, PlayerPrefs saves and manager singletons. A Session opened without a name
 * starts at the splash, while one given a character name skips it. Each test keeps its session in
 * a using block. Chapter saves are seeded with SetSave before the chapter popup is opened, and a
 * popup that is already open is closed and reopened before it shows a changed save. The two Theory
 * tests pin the exact point and done-count boundaries at which the next activity unlocks.
 */
using System.IO;
using Manifesto.Manager;
using UnityEngine;
using Xunit;
using static Game.Tests.Session;

namespace Game.Tests
{
    public class MapTests
    {
        /// <summary>
        /// Path prefix of the chapter popup's clone under the popup root, so Goals + "Close" names
        /// a child of that clone.
        /// </summary>
        const string Goals = Popups + "LevelGoals(Clone)/";

        [Fact]
        public void TheMapPlaysTheThemeAndShowsTheSplashUntilAPlayerIsChosen()
        {
            // With no player name the session stops at the splash; Played is the log of audio cues
            // that the asserts search.
            using (Session s = new Session())
            {
                Assert.Contains("audio: game_theme", s.Played);
                Assert.NotNull(Find(Popups + "Splash(Clone)/Play"));
            }
            // Naming a player up front skips the splash entirely.
            using (Session s = new Session("Cebola"))
                Assert.Null(Find(Popups + "Splash(Clone)"));
        }

        [Fact]
        public void SplashPlayOpensTheCharactersAndSettingsOpensTheSound()
        {
            using (Session s = new Session())
            {
                // The label is fetched once so its visibility can be sampled over time: it is
                // hidden 0.85 s in and visible again 0.5 s later, at 1.35 s.
                GameObject label = Find(Popups + "Splash(Clone)/Label");
                s.Wait(0.85f);
                Assert.False(label.activeSelf);
                s.Wait(0.5f);
                Assert.True(label.activeSelf);
                // Settings opens over the splash without closing it, so the splash's Play button
                // can still be tapped afterwards.
                s.Tap(Popups + "Splash(Clone)/Settings");
                Assert.NotNull(Find(Popups + "Settings(Clone)"));
                s.Tap(Popups + "Splash(Clone)/Play");
                Assert.NotNull(Find(Popups + "SelectCharacter(Clone)"));
                Assert.Null(Find(Popups + "Splash(Clone)"));
                // Errors must still be zero after the whole chain of popups.
                Assert.Equal(0, s.Errors);
            }
        }

        [Fact]
        public void CharacterSelectionSetsThePlayerAndBackReturnsToTheSplash()
        {
            using (Session s = new Session())
            {
                s.Tap(Popups + "Splash(Clone)/Play");
                s.Tap(Popups + "SelectCharacter(Clone)/CebolaButton");
                // The character button both sets GameManager.Player and swaps the preview child,
                // so picking Monica afterwards removes the Cebola object.
                Assert.Equal("Cebola", GameManager.Instance.Player);
                Assert.NotNull(Find(Popups + "SelectCharacter(Clone)/Cebola"));
                s.Tap(Popups + "SelectCharacter(Clone)/MonicaButton");
                Assert.Equal("Monica", GameManager.Instance.Player);
                Assert.Null(Find(Popups + "SelectCharacter(Clone)/Cebola"));
                s.Tap(Popups + "SelectCharacter(Clone)/Play");
                Assert.Null(Find(Popups + "SelectCharacter(Clone)"));

                // Tapping the map avatar reopens character selection, and Back from there leads to
                // the splash rather than to the map.
                s.Tap("Map/Camera/MapPanel/Avatar/Character");
                s.Tap(Popups + "SelectCharacter(Clone)/Back");
                Assert.NotNull(Find(Popups + "Splash(Clone)"));
                Assert.Null(Find(Popups + "SelectCharacter(Clone)"));
            }
        }

        [Fact]
        public void SoundSettingsMuteAndUnmuteEachChannelAndRemember()
        {
            using (Session s = new Session())
            {
                s.Tap(Popups + "Splash(Clone)/Settings");
                // The MusicMark child follows channel 0's mute state, and SoundMark follows
                // channel 1's.
                Assert.NotNull(Find(Popups + "Settings(Clone)/MusicMark"));
                s.Tap(Popups + "Settings(Clone)/Music");
                Assert.True(AudioManager.Instance.IsChannelMute(0));
                Assert.Null(Find(Popups + "Settings(Clone)/MusicMark"));
                s.Tap(Popups + "Settings(Clone)/Close");
                Assert.Null(Find(Popups + "Settings(Clone)"));

                // Reopening settings still shows music muted, so the mute state outlives the
                // popup.
                s.Tap(Popups + "Splash(Clone)/Settings");
                Assert.Null(Find(Popups + "Settings(Clone)/MusicMark"));
                Assert.NotNull(Find(Popups + "Settings(Clone)/SoundMark"));
                s.Tap(Popups + "Settings(Clone)/Sound");
                Assert.True(AudioManager.Instance.IsChannelMute(1));
                // A second tap on Music unmutes channel 0 and brings the mark back.
                s.Tap(Popups + "Settings(Clone)/Music");
                Assert.False(AudioManager.Instance.IsChannelMute(0));
                Assert.NotNull(Find(Popups + "Settings(Clone)/MusicMark"));
            }
        }

        [Fact]
        public void TheWorldButtonOpensTheChaptersAndSavesTheFirst()
        {
            using (Session s = new Session("Monica"))
            {
                // Even a fresh player gets the first activity listed and a world-1 save written
                // just by opening the popup.
                s.OpenWorld(1);
                Assert.NotNull(Find(Goals + "Atividade#1#"));
                // The first save has open == 2 and five activity entries that are all false, and
                // no keys exist yet for activities 2 and 3; those keys appear only once an
                // activity unlocks, as the points Theory shows.
                Data save = Save(1, "Monica");
                Assert.Equal(2, save.open);
                Assert.Equal(5, save.activities.Count);
                Assert.DoesNotContain(true, save.activities.Values);
                Assert.False(PlayerPrefs.HasKey("Caminho#1#_Atividade#2#_Monica"));
                Assert.False(PlayerPrefs.HasKey("Caminho#1#_Atividade#3#_Monica"));

                // SetSave takes points and then a done count; the popup that is already open does
                // not show the new points until it is closed and reopened.
                SetSave(1, "Monica", 12, 1);
                s.Tap(Goals + "Close");
                s.OpenWorld(1);
                Assert.Equal("12 PTS", Get<UILabel>(Goals + "Atividade#1#/Bar/Points").text);
                Assert.Equal(12, Save(1, "Monica").points);

                // The popup is checked only after two frames, which gives the reload time to
                // rebuild the scene.
                GameManager.Instance.CurrentLevel = 1;
                GameManager.Instance.ReloadMap(true);
                s.Frame();
                s.Frame();
                Assert.NotNull(Find(Goals + "Atividade#1#"));
            }
        }

        [Fact]
        public void WorldButtonSpritesAndPictureFrame()
        {
            using (Session s = new Session("Monica"))
            {
                // The button is driven directly: the active state shows the pressed sprite at
                // width 110, and the inactive state sets the button's normal sprite to button_off.
                LevelButtonBehaviour world = Get<LevelButtonBehaviour>("Map/Camera/MapPanel/Panel/World2");
                GameManager.Instance.CurrentLevel = 1;
                world.SetActiveLevel(true);
                Assert.Equal("button_pressed", Get<UISprite>("Map/Camera/MapPanel/Panel/World2/Icon").spriteName);
                Assert.Equal(110, Get<UISprite>("Map/Camera/MapPanel/Panel/World2/Icon").width);
                world.SetActiveLevel(false);
                Assert.Equal("button_off", world.GetComponent<UIButton>().normalSprite);

                GameObject frame = Get<SelectLevelSceneManager>("Map").FramePlayer;
                // A local file URL yields a 64-pixel-wide avatar and adds a PictureFrame clone
                // beside it.
                world.LoadImage("file://" + Path.Combine(System.AppContext.BaseDirectory, "Resources/Textures/avatar.png"), frame);
                s.Frame();
                Assert.Equal(64, world.Avatar.mainTexture.width);
                Assert.NotNull(Find("Map/Camera/MapPanel/Panel/World2/PictureFrame(Clone)"));
                // A host under the reserved .invalid domain cannot resolve, so the load fails and
                // the avatar texture is cleared.
                world.LoadImage("http://example.invalid/a.png", frame);
                s.Frame();
                Assert.Null(world.Avatar.mainTexture);
                s.Frame();
                // Single confirms that the second load did not add another frame.
                Assert.Single(world.GetComponentsInChildren<UITexture>(), t => t.name == "PictureFrame(Clone)");
            }
        }

        [Fact]
        public void TheChapterPopupShowsThePlayerAndEachChapterAndPlaysOnlyOpenOnes()
        {
            using (Session s = new Session())
            {
                // Cebola's save has 30 points and 2 stars, so Star2 shows star_on and Star3 shows
                // star_off; no Game object exists yet because only the popup has opened.
                SetSave(1, "Cebola", 30, 2, stars: 2);
                s.PlayChapter("Cebola", 2);
                Assert.Null(Find("Game"));
                // Only the current player's On marker is shown in the Characters group.
                Assert.NotNull(Find(Goals + "Characters/Cebola/CebolaOn"));
                Assert.Null(Find(Goals + "Characters/Monica/MonicaOn"));
                Assert.Equal("30 PTS", Get<UILabel>(Goals + "Atividade#1#/Bar/Points").text);
                Assert.Equal("star_on", Get<UITexture>(Goals + "Atividade#1#/Bar/Stars/Star2").mainTexture.name);
                Assert.Equal("star_off", Get<UITexture>(Goals + "Atividade#1#/Bar/Stars/Star3").mainTexture.name);
                // Activity 2 is locked here: the Lock child is shown and its button is disabled.
                Assert.NotNull(Find(Goals + "Atividade#2#/Bar/Lock"));
                Assert.False(Get<UIButton>(Goals + "Atividade#2#").enabled);

                // Tapping the open first activity sets LevelJSONtoLoad to its key without the
                // player suffix, and one frame later Game/Level exists.
                s.Tap(Goals + "Atividade#1#");
                s.Frame();
                Assert.Equal("Caminho#1#_Atividade#1#", GameManager.Instance.LevelJSONtoLoad);
                Assert.NotNull(Find("Game/Level"));
            }
        }

        [Fact]
        public void TheMapAvatarFollowsThePlayerAndOpensTheCharacterScreen()
        {
            using (Session s = new Session("Cebola"))
            {
                SelectLevelSceneManager map = Get<SelectLevelSceneManager>("Map");
                // switchAvatar is called by hand to sync the avatar child with the player before
                // anything is asserted.
                map.switchAvatar();
                Assert.NotNull(Find("Map/Camera/MapPanel/Avatar/Cebola"));
                Assert.Null(Find("Map/Camera/MapPanel/Avatar/Monica"));
                // Changing character through the popup updates the avatar without another
                // switchAvatar call.
                s.Tap("Map/Camera/MapPanel/Avatar/Character");
                s.Tap(Popups + "SelectCharacter(Clone)/MonicaButton");
                s.Tap(Popups + "SelectCharacter(Clone)/Play");
                Assert.NotNull(Find("Map/Camera/MapPanel/Avatar/Monica"));
                Assert.Null(Find("Map/Camera/MapPanel/Avatar/Cebola"));
            }
        }

        /// <summary>
        /// Boundary pair: 45 points leaves activity 2 closed, while 46 opens it and writes its
        /// PlayerPrefs key, so the rule is strictly greater than 45.
        /// </summary>
        [Theory]
        [InlineData(45, false)]
        [InlineData(46, true)]
        public void TheNextChapterIsSavedAndOpenedOnlyAboveFortyFivePoints(int points, bool opens)
        {
            using (Session s = new Session("Monica"))
            {
                SetSave(1, "Monica", points, 1);
                s.OpenWorld(1);
                Assert.Equal(opens, PlayerPrefs.HasKey("Caminho#1#_Atividade#2#_Monica"));
                Assert.Equal(opens, Get<UIButton>(Goals + "Atividade#2#").enabled);
            }
        }

        /// <summary>
        /// The second save is seeded with open: 0 and the first with 10 points, well under the
        /// 45-point rule, so only the done rate can enable activity 2. With 0 done it stays shut;
        /// with 1 done it opens.
        /// </summary>
        [Theory]
        [InlineData(0, false)]
        [InlineData(1, true)]
        public void ASavedChapterOpensWhenTheDoneRateOfTheEarlierOnesPassesATenth(int done, bool opens)
        {
            using (Session s = new Session("Monica"))
            {
                SetSave(1, "Monica", 10, done);
                SetSave(2, "Monica", 0, 0, open: 0);
                s.OpenWorld(1);
                Assert.Equal(opens, Get<UIButton>(Goals + "Atividade#2#").enabled);
            }
        }
    }
}
