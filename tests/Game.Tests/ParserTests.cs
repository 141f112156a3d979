using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public class ParserTests
    {
        static string Chapter(int n) { return Resources.Load<TextAsset>("Caminho#1#_Atividade#" + n + "#").text; }

        [Fact]
        public void ActivityIdsAndBarPointsComeFromTheChapterJson()
        {
            Assert.Equal(new[] { "c1.activity.1", "c1.activity.2", "c1.activity.3", "c1.activity.4", "c1.activity.5" }, ActivityParser.activitiesIds(Chapter(1)));
            Assert.Equal(8, ActivityParser.progressBarPoints(Chapter(1)));
        }
    }
}
