// Stand-in for the game's API (namespace Mafi.Core): the ids of the game's own properties and needs that
// the mod reads.
using Mafi.Core.PropertiesDb;
using Mafi.Core.Prototypes;

namespace Mafi.Core
{
    public static class IdsCore
    {
        /// <summary>Percent multipliers of the colony; each starts at 100%.</summary>
        public static class PropertyIds
        {
            public static readonly PropertyId<Percent> RecipesEfficiencyMultiplier = new PropertyId<Percent>("RecipesEfficiencyMultiplier");
            public static readonly PropertyId<Percent> BaseHealthMultiplier = new PropertyId<Percent>("BaseHealthMultiplier");
            public static readonly PropertyId<Percent> DiseaseMortalityMultiplier = new PropertyId<Percent>("DiseaseMortalityMultiplier");
            public static readonly PropertyId<Percent> MaintenanceProductionMultiplier = new PropertyId<Percent>("MaintenanceProductionMultiplier");
            public static readonly PropertyId<Percent> UnityProductionMultiplier = new PropertyId<Percent>("UnityProductionMultiplier");
            public static readonly PropertyId<Percent> FarmWaterConsumptionMultiplier = new PropertyId<Percent>("FarmWaterConsumptionMultiplier");
            public static readonly PropertyId<Percent> TrucksCapacityMultiplier = new PropertyId<Percent>("TrucksCapacityMultiplier");
            public static readonly PropertyId<Percent> FoodConsumptionMultiplier = new PropertyId<Percent>("FoodConsumptionMultiplier");
            public static readonly PropertyId<Percent> MaintenanceConsumptionMultiplier = new PropertyId<Percent>("MaintenanceConsumptionMultiplier");
            public static readonly PropertyId<Percent> LandfillPollutionMultiplier = new PropertyId<Percent>("LandfillPollutionMultiplier");
            public static readonly PropertyId<Percent> WaterPollutionMultiplier = new PropertyId<Percent>("WaterPollutionMultiplier");
        }

        /// <summary>Ids of the needs that a settlement may have.</summary>
        public static class PopNeeds
        {
            public static readonly Proto.ID Food = new Proto.ID("Food");
            public static readonly Proto.ID WaterNeed = new Proto.ID("WaterNeed");
            public static readonly Proto.ID HealthCareNeed = new Proto.ID("HealthCareNeed");
        }
    }
}
