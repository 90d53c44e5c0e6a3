using System;
using System.Linq;
using Mafi;
using Mafi.Core;
using Mafi.Core.Buildings.Offices;
using Mafi.Core.Buildings.Settlements;
using Mafi.Core.Mods;
using Mafi.Core.Population;
using Mafi.Core.Population.Edicts;
using Mafi.Core.PropertiesDb;
using Mafi.Core.Prototypes;
using Mafi.Core.Simulation;
using Xunit;

// Tests that capture the console must not run beside others.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BlackDeathMod.Tests
{
    /// <summary>Plays the game's part as the example does: loads the mod and creates its classes.</summary>
    internal static class Game
    {
        /// <summary>
        /// Only registers prototypes. Unlike the example, it runs no dependency registration or
        /// initialization.
        /// </summary>
        public static ProtosDb LoadMod()
        {
            var registrator = new ProtoRegistrator();
            new BlackDeathMod(new ModManifest()).RegisterPrototypes(registrator);
            return registrator.PrototypesDb;
        }

        public static IDiseaseTrigger CreateTrigger(DiseaseProto disease, SettlementsManager settlements, ICalendar calendar)
            => (IDiseaseTrigger)Activator.CreateInstance(disease.CustomTrigger.Value, disease, settlements, calendar);

        public static Edict CreateEdict(ProtosDb db, string id, PropsDb propsDb)
        {
            // The id must name a registered edict, or GetOrThrow throws.
            EdictProto proto = db.GetOrThrow<EdictProto>(new Proto.ID(id));
            // Each edict gets its own UpointsManager and a calendar left at the default date.
            return (Edict)Activator.CreateInstance(proto.EdictType, proto, new UpointsManager(), new Calendar(), new CaptainOfficeManager(), propsDb);
        }

        /// <summary>A settlement with food, water and health care met as given.</summary>
        public static Settlement Settlement(ProtosDb db, int landfill, int limit = 1000, int food = 100, int water = 100, int health = 100)
            => new Settlement(new Quantity(landfill), new Quantity(limit), new[]
            {
                Need(db, IdsCore.PopNeeds.Food, food), Need(db, IdsCore.PopNeeds.WaterNeed, water), Need(db, IdsCore.PopNeeds.HealthCareNeed, health),
            });

        public static PopNeed Need(ProtosDb db, Proto.ID id, int percent)
            => new PopNeed(db.GetOrThrow<PopNeedProto>(id)) { PercentSatisfiedLastMonth = percent.Percent() };

        public static SettlementsManager Settlements(params Settlement[] settlements)
        {
            var manager = new SettlementsManager();
            // Keeps the given order, so a test can choose which settlement comes first.
            settlements.ToList().ForEach(manager.Add);
            return manager;
        }

        public static Calendar Year(int year) => new Calendar { CurrentDate = new GameDate(year) };
    }
}
