/*
 * Drives whole chapters of the game through a Session that advances frames, taps and drags
 * objects, waits a number of seconds, and records each sound played as an "audio: name" string
 * along with a count of logged errors. Each test opens its own Session in a using block, so it is
 * disposed even when an assertion fails. A test starts a chapter with PlayChapter, often narrows
 * it to given activity ids with PlayOnly, and then checks the scene by path, by object name or by
 * displayed text. Many Wait lengths are set just before or after one of the game's delays, so
 * changing a delay in the game means retracing the waits here. Saved progress is read back through
 * Save and seeded through SetSave.
 */
using System.Linq;
using Manifesto.Manager;
using UnityEngine;
using Xunit;
using static Game.Tests.Session;

namespace Game.Tests
{
    public class GameplayTests
    {
        const string Hud = "Game/Level/HUD/";

        /// <summary>
        /// Reads the countdown as text, so it is compared with strings such as "40" or parsed with
        /// int.Parse.
        /// </summary>
        static string Timer { get { return Get<UILabel>(Hud + "Timer/Label").text; } }
        /// <summary>
        /// One correct answer moves this value by 0.125, so the bar has eight steps; the 3/8 and
        /// the full-bar checks below rely on that.
        /// </summary>
        static float Progress { get { return Get<UIProgressBar>(Hud + "ProgressBar").value; } }

        [Fact]
        public void AChapterStartsWithItsFirstUnfinishedActivityTheCharacterAndTheReadySign()
        {
            using (Session s = new Session())
            {
                s.PlayChapter("Cebola");
                Assert.Contains("audio: gameplay_theme", s.Played);
                Assert.Equal("Which ones are fruits?", WithText("Which ones are fruits?").GetComponent<TextMesh>().text);
                Assert.NotNull(Find("Game/Level/Player/Cebola"));
                Assert.Null(Find("Game/Level/Player/Monica"));
                // At 4.4 seconds the ready sign still shows and the timer still reads its starting
                // 40; 0.2 seconds later the sign is gone, and by 6.1 seconds the label reads 38.
                s.Wait(4.4f);
                Assert.NotNull(Find(Hud + "Ready"));
                Assert.Equal("40", Timer);
                s.Wait(0.2f);
                Assert.Null(Find(Hud + "Ready"));
                s.Wait(1.5f);
                Assert.Equal("38", Timer);
                Assert.Equal(0, s.Errors);
            }
        }

        [Fact]
        public void TappingAnswersScoresTheRightOnesAndDropsTheWrongOnes()
        {
            using (Session s = new Session())
            {
                s.PlayChapter("Monica");
                // A wrong tap must play the wrong sound, spawn the Wrong effect and remove the
                // tapped answer.
                s.Tap("car");
                Assert.Contains("audio: wrong", s.Played);
                Assert.NotNull(Find("Wrong(Clone)"));
                Assert.Null(Find("car"));
                s.Tap("apple");
                Assert.Contains("audio: correct", s.Played);
                Assert.NotNull(Find("Burst(Clone)"));
                // One correct answer out of the bar's eight steps gives 1/8.
                Assert.Equal(0.125f, Progress);
                Assert.Equal("Awesome!", GameManager.Instance.flashText);
                // The ball is looked up before the second correct tap; after that tap the same
                // object must be inactive, not just missing from the lookup.
                GameObject ball = Find("ball");
                s.Tap("banana");
                Assert.NotNull(WithText("Awesome!"));
                Assert.False(ball.activeSelf);

                // Replaces the running activity with the fifth one to check its layout: one
                // picture, the left board panel hidden and four answers under the Left4 layout.
                s.PlayOnly("c1.activity.5");
                Assert.Equal("cat", Part("DescriptiveLayouts/Pictures1/Picture1").GetComponent<SpriteRenderer>().sprite.name);
                Assert.False(Part("Board/LeftPanel").activeSelf);
                Assert.Equal("Cat", Find("Cat").GetComponent<TextMesh>().text);
                Assert.Equal(4, Part("AnswerLayouts/Left4").transform.childCount);
                Assert.Equal(0, s.Errors);
            }
        }

        static GameObject Dragged()
        {
            // Only one item is draggable at a time, so the first draggable MatchBehaviour is the
            // item being matched.
            return Current.GetComponentsInChildren<MatchBehaviour>().First(m => m.isDraggable).gameObject;
        }

        [Fact]
        public void EachItemDraggedOntoItsMatchAttachesAndShowsTheNext()
        {
            using (Session s = new Session())
            {
                s.PlayChapter("Monica");
                Activity activity = s.PlayOnly("c1.activity.2");
                string[,] pairs = { { "Dog", "Woof" }, { "Cat", "Meow" }, { "Cow", "Moo" } };
                GameObject item = Dragged();
                Vector3 start = item.transform.position;
                string text = item.GetComponent<TextMesh>().text;
                // Dog's sound is Woof, and neither Cat nor Cow goes with Woof, so this choice of
                // target is wrong whichever animal comes first.
                s.Drag(item, WithText(text == "Dog" ? "Moo" : "Woof"));
                Assert.Contains("audio: wrong", s.Played);
                // A drop on the question is not a match; after 0.1 seconds the item must be back
                // at its start, and the wrong attempt count stays 1, so only the drop on the wrong
                // sound was counted.
                s.Drag(item, Find("Question"));
                s.Wait(0.1f);
                Assert.Equal(start, item.transform.position);
                Assert.Equal(1, activity.Score.wrongAttempts);

                for (int n = 0; n < 3; n++)
                {
                    item = Dragged();
                    text = item.GetComponent<TextMesh>().text;
                    // Looks the dragged animal's sound up in pairs; Single throws if the text is
                    // not one of the three animals.
                    string match = Enumerable.Range(0, 3).Where(i => pairs[i, 0] == text).Select(i => pairs[i, 1]).Single();
                    s.Drag(item, WithText(match));
                    // An attached item becomes a child of its matching sound, so its parent
                    // carries the match's text.
                    Assert.Equal(match, item.transform.parent.GetComponent<TextMesh>().text);
                }
                Assert.Equal(3, activity.Score.correctAttempts);
                s.Wait(4f);
                Assert.NotNull(Find("Game/Level/VictoryScreen"));
            }
        }

        [Fact]
        public void LaunchedCardsScoreWhenTappedAndCountAsMissedWhenTheyFall()
        {
            using (Session s = new Session())
            {
                s.PlayChapter("Monica");
                Activity activity = s.PlayOnly("c1.activity.4");
                bool tapped = false;
                // The 800-frame cap ends the loop even when the victory screen never appears, so
                // the assertions below report the failure instead of the test hanging.
                for (int frame = 0; frame < 800 && Find("Game/Level/VictoryScreen") == null; frame++)
                {
                    LaunchedAnswerBehaviour card = Current == null ? null : Current.GetComponentsInChildren<LaunchedAnswerBehaviour>().FirstOrDefault(c => c.isCorrect);
                    // Only the first correct card seen is tapped; the missed and correct counts
                    // below are checked after that single tap.
                    if (card != null && !tapped)
                    {
                        tapped = true;
                        UICamera.Tap(card.gameObject);
                    }
                    s.Frame();
                }
                Assert.Contains("audio: launch", s.Played);
                Assert.Contains("audio: launched_wrong", s.Played);
                Assert.Equal(1 + 1, activity.Score.correctAttempts);
                Assert.Equal(2, activity.Score.missedAttempts);
                Assert.Equal(0, activity.Score.wrongAttempts);
                Assert.NotNull(Find("Game/Level/VictoryScreen"));
                Assert.Equal(0, s.Errors);
            }
        }

        [Fact]
        public void OrderAnswersSnapIntoTheirSlots()
        {
            using (Session s = new Session())
            {
                s.PlayChapter("Monica");
                Activity activity = s.PlayOnly("c1.activity.3");
                // Answer 1 belongs in slot 1, so dropping it on slot 2 must count as wrong.
                s.Drag(WithText("1"), Part("Slots/S2/OrderItem(Clone)"));
                Assert.Contains("audio: wrong", s.Played);
                for (int i = 1; i <= 4; i++)
                {
                    GameObject slot = Part("Slots/S" + i + "/OrderItem(Clone)");
                    GameObject answer = WithText(i.ToString());
                    s.Drag(answer, slot);
                    // A correct drop reparents the answer to its slot's OrderItem.
                    Assert.Same(slot.transform, answer.transform.parent);
                }
                Assert.Equal(4, activity.Score.correctAttempts);
                s.Wait(4f);
                Assert.NotNull(Find("Game/Level/VictoryScreen"));
            }
        }

        [Fact]
        public void AnswersBeyondTheDragAnchorsWaitHiddenAndComeOutOneAMatch()
        {
            using (Session s = new Session())
            {
                s.PlayChapter("Monica");
                OrderActivity prefab = ActivityFactory.Instance.activityPrefabList.Single(p => p.name == "OrderActivity").GetComponent<OrderActivity>();
                // Keeps only three drag anchors on the prefab, so four answers have three places
                // and the fourth must stay hidden until a correct match frees a place.
                prefab.draggablePositionAnchorPoints = prefab.draggablePositionAnchorPoints.Take(3).ToArray();
                Activity activity = s.PlayOnly("c1.activity.3");
                Assert.Null(WithText("4"));
                // Each drag waits for answer i to be on screen by text, so the loop only passes if
                // the next hidden answer comes out after each match.
                for (int i = 1; i <= 4; i++) s.Drag(WithText(i.ToString()), Part("Slots/S" + i + "/OrderItem(Clone)"));
                Assert.Equal(4, activity.Score.correctAttempts);
                s.Wait(4f);
                Assert.NotNull(Find("Game/Level/VictoryScreen"));
            }
        }

        [Fact]
        public void AWonActivityBlinksMovesTheCaveSavesAndLoadsTheNext()
        {
            using (Session s = new Session())
            {
                s.PlayChapter("Monica");
                s.Wait(5.1f);
                s.Tap("apple");
                s.Tap("banana");
                GameObject flash = WithText("Great job!");
                // The win flash is hidden 0.45 seconds after the second correct tap and shown
                // again 0.4 seconds later, so it blinks.
                s.Wait(0.45f);
                Assert.False(flash.activeSelf);
                s.Wait(0.4f);
                Assert.True(flash.activeSelf);
                Assert.Equal(0, Find("Game/Level/Cave").transform.position.y);
                s.Wait(3.2f);
                // The third argument is the number of decimal places, so any y that rounds to
                // -10.000 passes.
                Assert.Equal(-10, Find("Game/Level/Cave").transform.position.y, 3);
                Assert.Equal("Play", Get<Animator>("Game/Level/Cave/bat_flying").triggers.Single());
                // The two taps and the win give three points, which is 3/8 of the bar and the
                // points saved below.
                Assert.Equal(3 / 8f, Progress);
                Data save = Save(1, "Monica");
                Assert.Equal(3, save.points);
                Assert.Equal(1, save.done);
                Assert.True(save.activities["c1.activity.1"]);
                Assert.NotNull(WithText("Match the animal sounds"));
            }
        }

        [Fact]
        public void TheTimerCountsDownWithPulseAndTicksAndItsEndLoadsTheNextActivity()
        {
            using (Session s = new Session())
            {
                s.PlayChapter("Monica");
                s.Wait(6.1f);
                Assert.Equal("38", Timer);
                Assert.Contains("audio: tick", s.Played);
                // While the countdown runs low it pulses through an iTween on the label and turns
                // red.
                Assert.NotNull(Find(Hud + "Timer/Label").GetComponent<iTween>());
                Assert.Equal(Color.red, Get<UILabel>(Hud + "Timer/Label").color);
                s.Wait(39.5f);
                Assert.Contains("audio: time_up", s.Played);
                Assert.NotNull(WithText("Match the animal sounds"));
                // The next activity's timer has run for part of a second by now, so a range is
                // checked instead of one value.
                Assert.InRange(int.Parse(Timer), 46, 50);
                // A timed-out activity saves no points.
                Assert.Equal(0, Save(1, "Monica").points);
            }
        }

        [Fact]
        public void AFullBarPlaysTheStarAndAddsTheBonusOnceAndLast()
        {
            using (Session s = new Session())
            {
                s.PlayChapter("Monica");
                s.PlayOnly("c1.activity.1");
                // Six steps up front plus the two correct taps below reach 8 of 8, so the first
                // tap must leave the bonus off and the second must trigger the star.
                Get<ProgressBarBehavior>(Hud + "ProgressBar").positiveFeedback(6);
                s.Tap("apple");
                Assert.False(Level.progressBarContainer.GetComponent<ProgressBarBehavior>().BonusActive);
                s.Tap("banana");
                Assert.Contains("Star02", Get<Animator>(Hud + "ProgressBar/BonusStar").triggers);
                s.Wait(0.6f);
                Assert.Equal("Fireworks", Get<Animator>(Hud + "ProgressBar/Fireworks").triggers.Single());
                s.Wait(5f);
                Assert.Contains("audio: reached_bonus", s.Played);
                Assert.Equal("Start", Level.bigBonus.GetComponent<Animator>().triggers.Single());
                // Whichever bonus set is shown, its right answer is named "10" or "circle".
                GameObject right = Find("10") ?? Find("circle");
                s.Tap(right.name);
                Assert.Contains("audio: bonus_correct", s.Played);
                Assert.True(Level.BonusVictory);
                s.Wait(4f);
                Assert.NotNull(Find("Game/Level/VictoryScreen/Bonus"));
            }
        }

        [Fact]
        public void AChapterWithoutABonusEndsWhenItsBarFills()
        {
            using (Session s = new Session())
            {
                s.PlayChapter("Monica");
                // Drops each , "c1.bonus.N" entry that is followed by a comma or a closing
                // bracket, so a list ending in , "c1.bonus.1"] ends at the previous entry and the
                // parser finds no bonus.
                string json = System.Text.RegularExpressions.Regex.Replace(Chapter(1), @",\s*""c1\.bonus\.\d""(?=\s*[,\]])", "");
                ActivityInfo bonus = ActivityParser.ParseBonusActivities(json);
                Assert.Null(bonus);
                // Builds a group of the first activity alone with the null bonus; the next frame
                // lets the new activity start before it is tapped.
                Level.InitializeGroup(new[] { Parse(1, "c1.activity.1") }.ToList(), 3, bonus);
                s.Frame();
                s.Tap("apple");
                s.Tap("banana");
                s.Wait(6f);
                Assert.NotNull(Find("Game/Level/VictoryScreen"));
                Assert.Null(Find("Game/Level/VictoryScreen/Bonus"));
                Assert.Equal(0, s.Errors);
            }
        }

        [Fact]
        public void TheChapterEndSavesStarsAndShowsTheResultWithoutTheHud()
        {
            using (Session s = new Session())
            {
                s.PlayChapter("Cebola");
                // Seeds the Cebola save before the bonus is won, so the stars, score and bar
                // percentage checked below follow from these values.
                SetSave(1, "Cebola", 10, 0);
                s.PlayOnly("c1.bonus.1");
                s.Tap("10");
                s.Wait(4f);
                Assert.Equal(4, Save(1, "Cebola").stars);
                Assert.NotNull(Find("Game/Level/VictoryScreen/Cebola"));
                Assert.Null(Find("Game/Level/VictoryScreen/Monica"));
                Assert.Equal("2", Get<UILabel>("Game/Level/VictoryScreen/Score").text);
                Assert.Equal("25 %", Get<UILabel>("Game/Level/VictoryScreen/BarValue").text);
                Assert.Null(Find("Game/Level/VictoryScreen/Bonus"));
                // The end screen must hide the HUD's bar, timer and pause button.
                Assert.Null(Find(Hud + "ProgressBar"));
                Assert.Null(Find(Hud + "Timer"));
                Assert.Null(Find(Hud + "PauseButton"));
            }
        }

        [Fact]
        public void PauseFreezesTimeUntilCloseAndMenuReturnsToTheMap()
        {
            using (Session s = new Session())
            {
                s.PlayChapter("Monica");
                s.Wait(6.1f);
                s.Tap(Hud + "PauseButton");
                // Pause sets the time scale to zero, so three seconds of waiting must leave the
                // timer text unchanged.
                Assert.Equal(0, Time.timeScale);
                string frozen = Timer;
                s.Wait(3f);
                Assert.Equal(frozen, Timer);
                s.Tap("Game/Level/Popup Control/Pause(Clone)/Close");
                Assert.Equal(1, Time.timeScale);
                Assert.Null(Find("Game/Level/Popup Control/Pause(Clone)"));
                s.Tap(Hud + "PauseButton");
                s.Tap("Game/Level/Popup Control/Pause(Clone)/Menu");
                // Menu leaves the game scene for the map and resets the time scale to 1.
                Assert.Null(Find("Game"));
                Assert.NotNull(Find("Map"));
                Assert.Equal(1, Time.timeScale);
            }
        }

        /// <summary>
        /// Wins a chapter in one step by playing only its bonus and tapping its right answer, then
        /// waits four seconds for the end screen.
        /// </summary>
        static void Win(Session s)
        {
            s.PlayOnly("c1.bonus.1");
            s.Tap("10");
            s.Wait(4f);
        }

        [Fact]
        public void TheEndScreenClosesRestartsOrReplays()
        {
            using (Session s = new Session())
            {
                s.PlayChapter("Monica");
                Win(s);
                s.Tap("Game/Level/VictoryScreen/Replay");
                Assert.Null(Find("Game/Level/VictoryScreen"));
                Assert.NotNull(WithText("Which ones are fruits?"));
                Win(s);
                // A second win in the same session shows VictoryScreen2, whose Restart button is
                // checked next.
                Assert.NotNull(Find("Game/Level/VictoryScreen2"));
                s.Tap("Game/Level/VictoryScreen2/Restart");
                s.Frame();
                Assert.Null(Find("Game"));
                // After Restart and one frame the game scene is gone and the level goals popup
                // offers the first activity.
                Assert.NotNull(Find(Popups + "LevelGoals(Clone)/Atividade#1#"));

                s.Tap(Popups + "LevelGoals(Clone)/Atividade#1#");
                s.Frame();
                Win(s);
                s.Tap("Game/Level/VictoryScreen/Close");
                s.Frame();
                Assert.Null(Find("Game"));
                Assert.Null(Find(Popups + "LevelGoals(Clone)"));
                // Close leaves the game and the goals popup and keeps the chosen character.
                Assert.Equal("Monica", GameManager.Instance.Player);
            }
        }

        [Fact]
        public void AReplayPlaysTheChapterAgainWithItsHudFromAnEmptyBar()
        {
            using (Session s = new Session())
            {
                s.PlayChapter("Monica");
                s.PlayOnly("c1.bonus.1");
                Get<ProgressBarBehavior>(Hud + "ProgressBar").positiveFeedback(3);
                // The bonus runs out during the 36 seconds and the end screen shows, so its Replay
                // button can be tapped.
                s.Wait(36f);
                s.Tap("Game/Level/VictoryScreen/Replay");
                s.Wait(3f);
                Assert.NotNull(WithText("Which ones are fruits?"));
                // Three seconds after Replay the first activity's timer reads 37, and the bar
                // starts again from 0.
                Assert.Equal("37", Timer);
                Assert.Equal(0f, Progress);
                Assert.NotNull(Find(Hud + "PauseButton"));
                s.Wait(38f);
                Assert.NotNull(WithText("Match the animal sounds"));
            }
        }

        [Fact]
        public void EachWonActivityIsSavedDoneOnceWhereverItStandsAndTheBonusNever()
        {
            using (Session s = new Session())
            {
                s.PlayChapter("Monica");
                // Limits the chapter to the first and fifth activities, then the bonus.
                s.PlayOnly("c1.activity.1", "c1.activity.5");
                Get<ProgressBarBehavior>(Hud + "ProgressBar").positiveFeedback(6);
                s.Tap("apple");
                s.Tap("banana");
                s.Wait(5f);
                s.Tap("Cat");
                s.Wait(5f);
                s.Tap((Find("10") ?? Find("circle")).name);
                s.Wait(4f);
                Data save = Save(1, "Monica");
                Assert.Equal(2, save.done);
                // Only the two won activities are marked done, in this order, and the bonus gets
                // no entry at all.
                Assert.Equal(new[] { "c1.activity.1", "c1.activity.5" }, save.activities.Where(a => a.Value).Select(a => a.Key));
                Assert.DoesNotContain(save.activities.Keys, k => k.Contains("bonus"));
                Assert.NotNull(Find("Game/Level/VictoryScreen/Bonus"));
            }
        }

        [Fact]
        public void TheBackKeyQuits()
        {
            using (Session s = new Session())
            {
                s.PlayChapter("Monica");
                Host.PressKey(KeyCode.Escape);
                // One frame after Escape is pressed the quit request must be set.
                s.Frame();
                Assert.True(Host.QuitRequested);
            }
        }
    }
}
