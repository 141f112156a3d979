/*
 * xUnit tests that drive the game through Session. They cover four things: which activities a
 * level picks from a chapter save, how answers in chapter JSON become text or pictures, when
 * finishing activities opens a later chapter, and how the flash text, stars and progress-bar bonus
 * react to play. Most tests open a Session, which clears PlayerPrefs and loads "Map". They then
 * write a save with SetSave, act, and read the result back through Save or the running objects.
 */
using System.Linq;
using Manifesto.Manager;
using UnityEngine;
using Xunit;
using static Game.Tests.Session;

namespace Game.Tests
{
    public class RulesTests
    {
        /// <summary>
        /// Same PlayerPrefs key that SetSave writes for chapter 1 and "Monica", so ParseLevel reads
        /// the save set just before it.
        /// </summary>
        const string Key = "Caminho#1#_Atividade#1#_Monica";

        [Fact]
        public void ALevelTakesItsUnfinishedListedActivitiesInOrderThenFillsAtRandom()
        {
            using (new Session())
            {
                // Fresh save with every activity flagged unfinished: the first three listed ids
                // come back in order, and the fourth slot is filled by one of the remaining two.
                SetSave(1, "Monica", 0, 0);
                string[] ids = ActivityParser.ParseLevel(Chapter(1), Key).Select(a => a.id).ToArray();
                Assert.Equal(new[] { "c1.activity.1", "c1.activity.2", "c1.activity.3" }, ids.Take(3));
                Assert.Contains(ids[3], new[] { "c1.activity.4", "c1.activity.5" });

                // Every activity flagged finished with done at 5 still yields four ids, none
                // repeated.
                SetSave(1, "Monica", 0, 5, allDone: true);
                ids = ActivityParser.ParseLevel(Chapter(1), Key).Select(a => a.id).ToArray();
                Assert.Equal(4, ids.Distinct().Count());

                // Every activity flagged finished with done at 0 yields no activities; the
                // chapter's bonus activity can still be parsed.
                SetSave(1, "Monica", 0, 0, allDone: true);
                Assert.Empty(ActivityParser.ParseLevel(Chapter(1), Key));
                Assert.StartsWith("c1.bonus.", ActivityParser.ParseBonusActivities(Chapter(1)).id);
            }
        }

        [Fact]
        public void QuotedTextIsLiteralAPictureLoadsAndAnythingElseFallsBackToText()
        {
            // Parses straight from the chapter resource, so no scene is needed. A quoted answer
            // stays text ("Cat"), while its descriptive image loads as the sprite "cat".
            ClickOnAnswerActivityInfo cat = (ClickOnAnswerActivityInfo)Parse(1, "c1.activity.5");
            Assert.True(cat.correctAnswers.Single().isText);
            Assert.Equal("Cat", cat.correctAnswers.Single().text);
            Assert.Equal("cat", cat.descriptiveImages.Single().name);
            // Unquoted answers of activity 1 resolve to sprites, kept in listed order.
            Assert.Equal(new[] { "apple", "banana" }, ((AnswerActivityInfo)Parse(1, "c1.activity.1")).correctAnswers.Select(a => a.sprite.name));

            DragToMatchActivityInfo sounds = (DragToMatchActivityInfo)Parse(1, "c1.activity.2");
            // The lookup is given a new SpriteOrTextAnswer built from the same text "Dog".
            Assert.Equal("Woof", sounds.matches[new SpriteOrTextAnswer("Dog")].text);
            // A chapter 2 order activity keeps its sprites in listed order, and its match amount
            // equals their count.
            OrderActivityInfo plant = (OrderActivityInfo)Parse(2, "c2.activity.1");
            Assert.Equal(new[] { "seed", "sprout", "flower" }, plant.matches.Select(a => a.sprite.name));
            Assert.Equal("garden", plant.descriptiveImage.name);
            Assert.Equal(3, plant.matchAmount);
        }

        [Theory]
        [InlineData(0, 0)]
        [InlineData(1, 1)]
        public void FinishingAnActivityOpensALaterChapterOnceTheDoneRatePassesATenth(int done, int open)
        {
            using (new Session("Monica"))
            {
                // Chapter 1 starts closed with `done` set by the case; chapter 2 starts closed
                // with nothing done.
                SetSave(1, "Monica", 0, done, open: 0);
                SetSave(2, "Monica", 0, 0, open: 0);
                // A bare ActivityLevel on a new object is enough to call levelOpened.
                new GameObject("Level").AddComponent<ActivityLevel>().levelOpened(1);
                // Chapter 1 becomes open (2) in both cases; chapter 2 opens only when one activity
                // was done.
                Assert.Equal(2, Save(1, "Monica").open);
                Assert.Equal(open, Save(2, "Monica").open);
            }
        }

        [Fact]
        public void TheFlashTextFollowsTheElementsAndTheErrors()
        {
            using (Session s = new Session())
            {
                s.PlayChapter("Monica");
                var cases = new (int elements, int errors, string text)[]
                {
                    (2, 0, "Great job!"), (2, 1, "That's Bad!"), (3, 0, "Great job!"), (3, 1, "Study more!"), (3, 2, "That's Bad!"),
                    (4, 1, "Awesome!"), (4, 2, "Study more!"), (4, 3, "That's Bad!"),
                    (6, 0, "Great job!"), (6, 1, "Awesome!"), (6, 2, "Study more!"), (6, 3, "Booo! Try again!"), (6, 4, "Try harder!"), (6, 5, "That's Bad!"),
                };
                foreach (var c in cases)
                {
                    // Errors are split between the two counters, e.g. 5 becomes 2 wrong and 3
                    // missed, so both feed the text.
                    Current.Score.totalElementsAmount = c.elements;
                    Current.Score.wrongAttempts = c.errors / 2;
                    Current.Score.missedAttempts = c.errors - c.errors / 2;
                    // The same error count gives different text as elements grow: 1 error is
                    // "That's Bad!" at 2 elements but "Awesome!" at 6.
                    Level.setTextFlash();
                    Assert.Equal(c.text, GameManager.Instance.flashText);
                }
            }
        }

        [Theory]
        [InlineData(4, 0)]
        [InlineData(5, 5)]
        public void StarsAreWrittenOnlyWhileUnderFive(int saved, int after)
        {
            using (Session s = new Session())
            {
                s.PlayChapter("Monica");
                // Stars are saved before the bonus runs, so only the round's own write can change
                // them.
                SetSave(1, "Monica", 0, 0, stars: saved);
                s.PlayOnly("c1.bonus.1");
                // Finds the object named "10" in the bonus activity and taps it, then waits for
                // the victory screen.
                s.Tap("10");
                s.Wait(4f);
                Assert.NotNull(Find("Game/Level/VictoryScreen"));
                // With 4 stars saved the round writes its result (0 here); with 5 saved the value
                // is left alone.
                Assert.Equal(after, Save(1, "Monica").stars);
            }
        }

        [Fact]
        public void OnlyAnExactlyFullBarStartsTheBonusAndOnlyOnce()
        {
            using (Session s = new Session())
            {
                s.PlayChapter("Monica");
                ProgressBarBehavior bar = Get<ProgressBarBehavior>("Game/Level/HUD/ProgressBar");
                Animator star = Get<Animator>("Game/Level/HUD/ProgressBar/BonusStar");
                // A zero-size bar fed zero counts is not full, so no bonus.
                bar.reset();
                bar.Initialize(0);
                bar.positiveFeedback(0);
                Assert.False(bar.BonusActive);
                bar.Initialize(4);
                bar.positiveFeedback(1);
                // By this point the star animator has received "Star01" twice.
                Assert.Equal(new[] { "Star01", "Star01" }, star.triggers);
                // 1 + 3 reaches exactly 4 of 4, which turns the bonus on.
                bar.positiveFeedback(3);
                Assert.True(bar.BonusActive);
                bar.positiveFeedback(1);
                bar.positiveFeedback(1);
                // Overfilling to 5 and 6 of 4 adds no further "Star02" beyond the single one.
                Assert.Equal(new[] { "Star01", "Star01", "Star02" }, star.triggers);
            }
        }
    }
}
