/*
 * Round-trips the mod config, a disease trigger and an active edict through a blob stream and
 * checks that each one still works after loading. The writer and the reader handle the objects in
 * the same order: config, trigger, edict. The reader gets the mod's ProtosDb and a resolver built
 * over a fresh PropsDb, so the loaded edict has to attach to properties other than the ones it was
 * saved from.
 */
using System.IO;
using Mafi;
using Mafi.Core;
using Mafi.Core.Buildings.Settlements;
using Mafi.Core.Population;
using Mafi.Core.Population.Edicts;
using Mafi.Core.PropertiesDb;
using Mafi.Core.Prototypes;
using Mafi.Serialization;
using Xunit;

namespace BlackDeathMod.Tests
{
    public class SaveLoadTests
    {
        [Fact]
        public void ConfigTriggerAndEdictComeBackFromASave()
        {
            ProtosDb db = Game.LoadMod();
            DiseaseProto covid = db.GetOrThrow<DiseaseProto>(BlackDeathDiseaseData.COVID19Id);
            SettlementsManager settlements = Game.Settlements(Game.Settlement(db, landfill: 0), Game.Settlement(db, landfill: 0, water: 20));
            IDiseaseTrigger trigger = Game.CreateTrigger(covid, settlements, Game.Year(7));
            Edict edict = Game.CreateEdict(db, "UnifiedAllocation", new PropsDb());
            // The edict is activated before saving so that the assertion on IsActive shows the
            // active state survives.
            edict.TryActivate(out _);

            var stream = new MemoryStream();
            var writer = new BlobWriter(stream);
            BlackDeathConfig.Serialize(new BlackDeathConfig(), writer);
            writer.WriteGeneric(trigger);
            writer.WriteGeneric(edict);
            writer.FinishSerialization();
            // The stream is rewound because the writer leaves its position at the end.
            stream.Position = 0;
            var loadedPropsDb = new PropsDb();
            var reader = new BlobReader(stream, db, new DependencyResolver(loadedPropsDb));
            BlackDeathConfig config = BlackDeathConfig.Deserialize(reader);
            var loadedTrigger = reader.ReadGenericAs<IDiseaseTrigger>();
            var loadedEdict = reader.ReadGenericAs<Edict>();
            reader.FinishDeserialization();

            Assert.Equal(BlackDeathConfig.CURRENT_SAVE_VERSION, config.LoadedSaveVersion);
            // The loaded trigger must return the very same COVID19 proto instance for one input
            // and nothing for the other, which shows its condition was restored.
            Assert.Same(covid, loadedTrigger.TryToTrigger(24, 1000).Value);
            Assert.False(loadedTrigger.TryToTrigger(11, 1000).HasValue);
            Assert.Equal((edict.GetType(), edict.Prototype, true), (loadedEdict.GetType(), loadedEdict.Prototype, loadedEdict.IsActive));
            // The loaded edict works on the loaded game's properties, and comes off them.
            IProperty<Percent> trucks = loadedPropsDb.GetProperty(IdsCore.PropertyIds.TrucksCapacityMultiplier);
            // While the loaded edict is active the multiplier reads 115%, and after Deactivate it
            // is back to 100%.
            Assert.Equal(115.Percent(), trucks.Value);
            loadedEdict.Deactivate();
            Assert.Equal(100.Percent(), trucks.Value);
        }
    }
}
