/*
 * Checks ActivityParser against the chapter 1 JSON, which gives five ordered activity ids and 8
 * progress-bar points. The assembly attribute below runs every test in the assembly serially.
 */
using Xunit;
using static Game.Tests.Session;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public class ParserTests
    {
        [Fact]
        public void ActivityIdsAndBarPointsComeFromTheChapterJson()
        {
            Assert.Equal(new[] { "c1.activity.1", "c1.activity.2", "c1.activity.3", "c1.activity.4", "c1.activity.5" }, ActivityParser.activitiesIds(Chapter(1)));
            Assert.Equal(8, ActivityParser.progressBarPoints(Chapter(1)));
        }
    }
}
