using System.Linq;
using Mafi.Core;
using Mafi.Core.Buildings.Settlements;
using Mafi.Core.Population;
using Mafi.Core.Prototypes;
using Xunit;

namespace BlackDeathMod.Tests
{
    public class DiseaseTriggerTests
    {
        /// <summary>
        /// Loaded once for the class. The test that counts diseases loads its own.
        /// </summary>
        private static readonly ProtosDb s_db = Game.LoadMod();

        /// <summary>
        /// Always checks the SARS disease. The defaults (year 10, 24 months, 1000 people) pass the
        /// gates, so only the settlements decide.
        /// </summary>
        private static bool BreaksOut(SettlementsManager settlements, int year = 10, int months = 24, int population = 1000)
        {
            DiseaseProto disease = s_db.GetOrThrow<DiseaseProto>(BlackDeathDiseaseData.SARSId);
            return Game.CreateTrigger(disease, settlements, Game.Year(year)).TryToTrigger(months, population).HasValue;
        }

        [Fact]
        public void EachDiseasesTriggerBreaksOutItsOwnDiseaseInAQualifyingColony()
        {
            ProtosDb db = Game.LoadMod();
            SettlementsManager settlements = Game.Settlements(Game.Settlement(db, landfill: 400));

            foreach (DiseaseProto disease in db.All<DiseaseProto>())
                Assert.Same(disease, Game.CreateTrigger(disease, settlements, Game.Year(10)).TryToTrigger(24, 1000).Value);
            // Three diseases, each with a trigger. CreateTrigger reads CustomTrigger.Value, which
            // throws for a disease without one.
            Assert.Equal(3, db.All<DiseaseProto>().Count());
        }

        /// <summary>
        /// Each pair sits on a boundary: year 6, 12 months and 500 people are the lowest values
        /// that break out.
        /// </summary>
        [Theory]
        [InlineData(5, 24, 1000, false)]
        [InlineData(6, 24, 1000, true)]
        [InlineData(10, 11, 1000, false)]
        [InlineData(10, 12, 1000, true)]
        [InlineData(10, 24, 499, false)]
        [InlineData(10, 24, 500, true)]
        public void YearMonthsSinceLastDiseaseAndPopulationGateAnOutbreak(int year, int months, int population, bool expected)
        {
            Assert.Equal(expected, BreaksOut(Game.Settlements(Game.Settlement(s_db, landfill: 400)), year, months, population));
        }

        /// <summary>
        /// With a limit of 1000, landfill 301 is over 30% while 300 is not. Food or water below 50%
        /// breaks out, and health care below 40%.
        /// </summary>
        [Theory]
        [InlineData(300, 100, 100, 100, false)]
        [InlineData(301, 100, 100, 100, true)]
        [InlineData(0, 49, 100, 100, true)]
        [InlineData(0, 50, 100, 100, false)]
        [InlineData(0, 100, 49, 100, true)]
        [InlineData(0, 100, 50, 100, false)]
        [InlineData(0, 100, 100, 39, true)]
        [InlineData(0, 100, 100, 40, false)]
        [InlineData(0, 100, 100, 45, false)]
        public void LandfillOverThirtyPercentOrPoorSanitationBreaksOut(int landfill, int food, int water, int health, bool expected)
        {
            Assert.Equal(expected, BreaksOut(Game.Settlements(Game.Settlement(s_db, landfill, 1000, food, water, health))));
        }

        [Fact]
        public void ANeedTheSettlementLacksCountsAsMet()
        {
            // Only food is given and it is met, so the missing water and health care needs must
            // count as met.
            var onlyFood = new Settlement(new Mafi.Quantity(0), new Mafi.Quantity(1000), new[] { Game.Need(s_db, IdsCore.PopNeeds.Food, 100) });

            Assert.False(BreaksOut(Game.Settlements(onlyFood)));
        }

        [Fact]
        public void NoSettlementsMeansNoOutbreak()
        {
            Assert.False(BreaksOut(Game.Settlements()));
        }

        [Fact]
        public void AnyQualifyingSettlementBreaksOutNotOnlyTheFirst()
        {
            // Only the second settlement qualifies, through health care at 10%.
            Assert.True(BreaksOut(Game.Settlements(Game.Settlement(s_db, landfill: 0), Game.Settlement(s_db, landfill: 0, health: 10))));
        }
    }
}
