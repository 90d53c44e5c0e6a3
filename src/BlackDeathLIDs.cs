/*
 * Holds the string identifiers the mod uses for its machine, recipes, products, diseases, edicts
 * and edict category, grouped into nested classes. Machine and recipe ids are made with the base
 * game's Ids.Machines.CreateId and Ids.Recipes.CreateId helpers. Product, disease and edict ids
 * are built directly from their strings. Every field is static readonly, so each id is fixed when
 * its class is first used and is shared by every reader.
 */
using Mafi;
using Mafi.Base;
using Mafi.Core;
using Mafi.Core.Factory.Machines;
using Mafi.Core.Factory.Recipes;
using Mafi.Core.Mods;
using Mafi.Core.Prototypes;
using Mafi.Core.Products;

namespace BlackDeathMod
{
    public class BlackDeathLIDs
    {
        public class Machines
        {
            /// <summary>
            /// The medical factory prototype is registered under this id, and each recipe there is
            /// attached to that machine.
            /// </summary>
            public static readonly MachineProto.ID MedicalFactory = Ids.Machines.CreateId("MedicalFactory");
        }

        public class Recipes
        {
            /// <summary>
            /// Each recipe id is the key one medical factory recipe is registered under, so
            /// renaming a string changes that key.
            /// </summary>
            public static readonly RecipeProto.ID DisinfectantBaseRecipe = Ids.Recipes.CreateId("DisinfectantBaseRecipe");
            public static readonly RecipeProto.ID ProteinBaseRecipe = Ids.Recipes.CreateId("ProteinBaseRecipe");
            public static readonly RecipeProto.ID StrongDisinfectantRecipe = Ids.Recipes.CreateId("StrongDisinfectantRecipe");
            public static readonly RecipeProto.ID AlbuminRecipe = Ids.Recipes.CreateId("AlbuminRecipe");
            public static readonly RecipeProto.ID VentilatorRecipe = Ids.Recipes.CreateId("VentilatorRecipe");
            public static readonly RecipeProto.ID MaskRecipe = Ids.Recipes.CreateId("MaskRecipe");
            public static readonly RecipeProto.ID CovidVaccineRecipe = Ids.Recipes.CreateId("CovidVaccineRecipe");
        }

        // 产品ID集合
        public class Products
        {
            /// <summary>
            /// These ids carry the same strings as the attributed fields in the product classes,
            /// such as DisinfectantBaseProduct.DisinfectantBase, so either field names the same
            /// product prototype.
            /// </summary>
            public static readonly ProductProto.ID DisinfectantBase = new ProductProto.ID("DisinfectantBase");
            public static readonly ProductProto.ID ProteinBase = new ProductProto.ID("ProteinBase");
            public static readonly ProductProto.ID StrongDisinfectant = new ProductProto.ID("StrongDisinfectant");
            public static readonly ProductProto.ID Albumin = new ProductProto.ID("Albumin");
            public static readonly ProductProto.ID Ventilator = new ProductProto.ID("Ventilator");
            public static readonly ProductProto.ID Mask = new ProductProto.ID("Mask");
            public static readonly ProductProto.ID CovidVaccine = new ProductProto.ID("CovidVaccine");
        }

        // 疾病ID集合
        public class Diseases
        {
            public static readonly Proto.ID BlackDeath = new Proto.ID("BlackDeath");
            public static readonly Proto.ID SARS = new Proto.ID("SARS");
            public static readonly Proto.ID COVID19 = new Proto.ID("COVID19");
        }

        // 法令ID集合
        public class Edicts
        {
            /// <summary>
            /// Edicts share the Proto.ID type with diseases, so the compiler cannot catch one
            /// passed where the other is meant.
            /// </summary>
            public static readonly Proto.ID LimitMovement = new Proto.ID("LimitMovement");
            public static readonly Proto.ID UnityEffort = new Proto.ID("UnityEffort");
            public static readonly Proto.ID SufficientSupply = new Proto.ID("SufficientSupply");
            public static readonly Proto.ID UnifiedAllocation = new Proto.ID("UnifiedAllocation");
            public static readonly Proto.ID StrictPrevention = new Proto.ID("StrictPrevention");
        }

        // 法令类别ID集合
        public static class EdictCategories
        {
            public static readonly Proto.ID BlackDeathCategory = new Proto.ID("BlackDeathCategory");
        }
    }
}
