/*
 * Checks that the mod adds its prototypes and runs through its lifecycle, then that each prototype
 * kind carries the expected values. The first test drives the mod by hand against a fresh
 * registrator and captures console output. The other tests take a ProtosDb from Game.LoadMod,
 * format each query result as a string and compare whole arrays, so both content and order of the
 * results must match.
 */
using System;
using System.IO;
using System.Linq;
using Mafi;
using Mafi.Core.Factory.Machines;
using Mafi.Core.Mods;
using Mafi.Core.Population;
using Mafi.Core.Population.Edicts;
using Mafi.Core.Products;
using Mafi.Core.Prototypes;
using Xunit;

namespace BlackDeathMod.Tests
{
    public class RegistrationTests
    {
        [Fact]
        public void ModRegistersItsDataClassesInOrderAndRunsItsLifecycle()
        {
            // Console.Out is saved so the finally block can put it back; without that, later tests
            // would keep writing into this StringWriter.
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                var registrator = new ProtoRegistrator();
                // Counting the protos present before the mod runs lets Skip(gameProtos) further
                // down leave only the ones the mod added, as long as new protos come after
                // existing ones.
                int gameProtos = registrator.PrototypesDb.All<Proto>().Count();
                var mod = new BlackDeathMod(new ModManifest());
                // The calls follow the mod lifecycle order, registration, dependencies, early
                // init, init, dispose, and the info lines they write to the console are checked
                // afterwards.
                mod.RegisterPrototypes(registrator);
                mod.RegisterDependencies(new DependencyResolverBuilder(), registrator.PrototypesDb, false);
                mod.EarlyInit(new DependencyResolver());
                mod.Initialize(new DependencyResolver(), false);
                mod.Dispose();

                // Distinct keeps the first occurrence of each type name in order, so the expected
                // string fixes the order in which each kind first appears, not how many of it
                // there are; the seven products, for example, collapse into one
                // CountableProductProto entry.
                string kinds = string.Join(",", registrator.PrototypesDb.All<Proto>().Skip(gameProtos).Select(p => p.GetType().Name).Distinct());
                Assert.Equal("BlackDeathDiseaseProto,CountableProductProto,MachineProto,RecipeProto,EdictCategoryProto,EdictProto", kinds);
                Assert.Contains("[Info] HSBMOD原型注册完成", output.ToString());
                Assert.Contains("[Info] HSBMOD初始化完成", output.ToString());
            }
            finally
            {
                Console.SetOut(console);
            }
        }

        [Fact]
        public void ThreeDiseasesAreRegisteredWithTheirValuesAndTrigger()
        {
            ProtosDb db = Game.LoadMod();

            // Each disease becomes one line of penalty, mortality, duration, distance and trigger
            // type name, so a single assertion checks every field and the order All returns.
            string[] diseases = db.All<DiseaseProto>().Select(d =>
                $"{d.Id} {d.HealthPenalty} {d.MonthlyMortalityRate} {d.DurationInMonths} {d.MinDistanceTraveled} {d.CustomTrigger.Value.Name}").ToArray();
            Assert.Equal(new[]
            {
                "BlackDeathDisease 15% 0.8% 4 20 BlackDeathDiseaseTrigger",
                "SARS 12% 0.6% 3 15 BlackDeathDiseaseTrigger",
                "COVID19 10% 0.4% 2 25 BlackDeathDiseaseTrigger",
            }, diseases);
            // The id constants are checked on their own so that a changed id value fails here even
            // when the proto strings still match.
            Assert.Equal(new[] { "BlackDeathDisease", "SARS", "COVID19" },
                new[] { BlackDeathDiseaseData.BlackDeathId, BlackDeathDiseaseData.SARSId, BlackDeathDiseaseData.COVID19Id }.Select(id => id.Value));
        }

        [Fact]
        public void SevenCountableProductsCarryTheirMedicalSupplies()
        {
            ProtosDb db = Game.LoadMod();

            string[] products = db.All<CountableProductProto>().Select(p =>
            {
                // Single makes the test fail when a product has no MedicalSuppliesParam or more
                // than one.
                MedicalSuppliesParam supplies = p.Params.OfType<MedicalSuppliesParam>().Single();
                return $"{p.Id} {supplies.QualityPoints} {supplies.InfectionReduction} {supplies.DiseaseChance}";
            }).ToArray();
            Assert.Equal(new[]
            {
                "DisinfectantBase 0.3 5% 0.2%", "StrongDisinfectant 1.5 30% 2.5%", "ProteinBase 0.4 8% 0.3%", "Albumin 2 40% 4%",
                "Ventilator 2.5 50% 5%", "Mask 0.5 10% 0.5%", "CovidVaccine 3 60% 8%",
            }, products);
        }

        [Fact]
        public void MedicalFactoryIsRegisteredWithItsSevenRecipes()
        {
            ProtosDb db = Game.LoadMod();

            MachineProto factory = db.GetOrThrow<MachineProto>(BlackDeathLIDs.Machines.MedicalFactory);
            // The tuple compares construction points, both maintenance values, priority and
            // workers in one assertion.
            Assert.Equal((50, 20, 10, 8, 10), (factory.Costs.ConstructionPoints, factory.Costs.MaintenanceT1, factory.Costs.MaintenanceT2, factory.Costs.Priority, factory.Costs.Workers));
            Assert.Equal(300, factory.ElectricityConsumed.Kw);
            Assert.Equal(7, factory.Layout.Count);
            // Each recipe is written as its inputs joined by " + ", an arrow, its outputs and its
            // duration, giving for example "5 Limestone + 3 Sulfur + 2 Water -> 4 DisinfectantBase
            // in 45s".
            string[] recipes = factory.Recipes.Select(r =>
                $"{string.Join(" + ", r.Inputs.Select(i => $"{i.Quantity} {i.Product.Id}"))} -> {string.Join(" + ", r.Outputs.Select(o => $"{o.Quantity} {o.Product.Id}"))} in {r.Duration}").ToArray();
            Assert.Equal(new[]
            {
                "5 Limestone + 3 Sulfur + 2 Water -> 4 DisinfectantBase in 45s",
                "4 Soybean + 2 Sugar + 2 Water -> 5 ProteinBase in 75s",
                "3 DisinfectantBase + 2 Disinfectant -> 3 StrongDisinfectant in 60s",
                "3 ProteinBase + 2 DisinfectantBase + 1 Glass -> 2 Albumin in 120s",
                "3 Plastic + 2 Electronics + 2 Glass -> 1 Ventilator in 180s",
                "3 Ethanol + 2 Plastic + 2 Paper -> 5 Mask in 60s",
                "3 ProteinBase + 2 StrongDisinfectant + 2 Electronics + 1 Glass + 1 Salt -> 3 CovidVaccine in 240s",
            }, recipes);
        }

        [Fact]
        public void EdictCategoryHoldsFiveEdictsWithTheirCostsAndClasses()
        {
            ProtosDb db = Game.LoadMod();

            EdictCategoryProto category = db.GetOrThrow<EdictCategoryProto>(BlackDeathLIDs.EdictCategories.BlackDeathCategory);
            // Filtering on the category keeps edicts from other categories out of the list, while
            // the order still follows All.
            string[] edicts = db.All<EdictProto>().Where(e => e.Category == category).Select(e => $"{e.Id} {e.MonthlyUpointsCost} {e.EdictType.Name}").ToArray();
            Assert.Equal(new[]
            {
                "LimitMovement 20 LimitMovementEdict", "UnityEffort 30 UnityEffortEdict", "SufficientSupply 15 SufficientSupplyEdict",
                "UnifiedAllocation 25 UnifiedAllocationEdict", "StrictPrevention 35 StrictPreventionEdict",
            }, edicts);
        }
    }
}
