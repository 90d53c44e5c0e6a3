using System.Linq;
using Mafi;
using Mafi.Core;
using Mafi.Core.Population.Edicts;
using Mafi.Core.PropertiesDb;
using Mafi.Core.Prototypes;
using Xunit;

namespace BlackDeathMod.Tests
{
    public class EdictTests
    {
        private static readonly ProtosDb s_db = Game.LoadMod();

        /// <summary>Each property that differs from 100%, with its value.</summary>
        private static string Changed(PropsDb propsDb)
            => string.Join(", ", typeof(IdsCore.PropertyIds).GetFields()
                .Select(f => (f.Name, propsDb.GetProperty((PropertyId<Percent>)f.GetValue(null)).Value))
                .Where(p => p.Value != 100.Percent()).Select(p => $"{p.Name} {p.Value}"));

        [Theory]
        [InlineData("LimitMovement", "RecipesEfficiencyMultiplier 85%, BaseHealthMultiplier 110%, DiseaseMortalityMultiplier 70%")]
        [InlineData("UnityEffort", "MaintenanceProductionMultiplier 130%")]
        [InlineData("SufficientSupply", "UnityProductionMultiplier 110%, FarmWaterConsumptionMultiplier 150%")]
        [InlineData("UnifiedAllocation", "TrucksCapacityMultiplier 115%")]
        [InlineData("StrictPrevention", "BaseHealthMultiplier 115%, DiseaseMortalityMultiplier 90%, FarmWaterConsumptionMultiplier 115%, "
            + "FoodConsumptionMultiplier 115%, MaintenanceConsumptionMultiplier 130%, LandfillPollutionMultiplier 115%, WaterPollutionMultiplier 115%")]
        public void AnEdictChangesItsPropertiesWhileOnAndRestoresThemWhenOff(string id, string whileOn)
        {
            var propsDb = new PropsDb();
            Edict edict = Game.CreateEdict(s_db, id, propsDb);

            Assert.True(edict.TryActivate(out _));
            // OnNewMonth must also succeed with the fresh Calendar and UpointsManager that
            // CreateEdict gives.
            Assert.True(edict.OnNewMonth(out _));
            Assert.Equal(whileOn, Changed(propsDb));
            edict.Deactivate();
            Assert.Equal("", Changed(propsDb));
        }

        [Fact]
        public void TwoEdictsOnOnePropertyAddUpAndEachComesOffAlone()
        {
            var propsDb = new PropsDb();
            Edict limitMovement = Game.CreateEdict(s_db, "LimitMovement", propsDb);
            Edict strictPrevention = Game.CreateEdict(s_db, "StrictPrevention", propsDb);
            IProperty<Percent> health = propsDb.GetProperty(IdsCore.PropertyIds.BaseHealthMultiplier);
            IProperty<Percent> mortality = propsDb.GetProperty(IdsCore.PropertyIds.DiseaseMortalityMultiplier);

            // TryActivate alone applies the changes here. No new month is run.
            limitMovement.TryActivate(out _);
            strictPrevention.TryActivate(out _);
            // Each edict adds its difference from 100%: health 100 + 10 + 15 = 125, mortality 100
            // − 30 − 10 = 60.
            Assert.Equal((125.Percent(), 60.Percent()), (health.Value, mortality.Value));
            limitMovement.Deactivate();
            // Only LimitMovement's share is removed, leaving StrictPrevention's 115% and 90%.
            Assert.Equal((115.Percent(), 90.Percent()), (health.Value, mortality.Value));
        }
    }
}
