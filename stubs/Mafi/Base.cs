// Stand-in for the game's API (namespace Mafi.Base): the ids of the game's own content that the mod uses,
// and the attribute that registers a countable product.
using System;
using System.Reflection;
using Mafi.Core.Factory.Machines;
using Mafi.Core.Factory.Recipes;
using Mafi.Core.Mods;
using Mafi.Core.Products;
using Mafi.Core.Prototypes;
using Mafi.Localization;

namespace Mafi.Base
{
    public static class Ids
    {
        public static class Machines
        {
            public static MachineProto.ID CreateId(string id) => new MachineProto.ID(id);
        }

        public static class Recipes
        {
            public static RecipeProto.ID CreateId(string id) => new RecipeProto.ID(id);
        }

        /// <summary>The game's own products that the mod's recipes take.</summary>
        public static class Products
        {
            public static readonly ProductProto.ID Limestone = new ProductProto.ID("Limestone");
            public static readonly ProductProto.ID Sulfur = new ProductProto.ID("Sulfur");
            public static readonly ProductProto.ID Water = new ProductProto.ID("Water");
            public static readonly ProductProto.ID Soybean = new ProductProto.ID("Soybean");
            public static readonly ProductProto.ID Sugar = new ProductProto.ID("Sugar");
            public static readonly ProductProto.ID Disinfectant = new ProductProto.ID("Disinfectant");
            public static readonly ProductProto.ID Glass = new ProductProto.ID("Glass");
            public static readonly ProductProto.ID Plastic = new ProductProto.ID("Plastic");
            public static readonly ProductProto.ID Electronics = new ProductProto.ID("Electronics");
            public static readonly ProductProto.ID Ethanol = new ProductProto.ID("Ethanol");
            public static readonly ProductProto.ID Paper = new ProductProto.ID("Paper");
            public static readonly ProductProto.ID Salt = new ProductProto.ID("Salt");
        }

        public static class ToolbarCategories
        {
            public static readonly Proto.ID Production_General = new Proto.ID("Production_General");
        }
    }

    /// <summary>On a static product id field: registers a countable product with that id.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class CountableProductAttribute : Attribute
    {
        public string PrefabPath { get; }

        public string Name { get; }

        public string IconPath { get; }

        public CountableProductAttribute(string prefabPath, string name, string iconPath)
        {
            PrefabPath = prefabPath;
            Name = name;
            IconPath = iconPath;
        }

        public void Register(ProtoRegistrator registrator, FieldInfo field)
        {
            var id = (ProductProto.ID)field.GetValue(null);
            var strings = new Proto.Str(Loc.Str(id.Value + "__name", Name, "name of a product"));
            registrator.PrototypesDb.Add(new CountableProductProto(id, strings, PrefabPath, IconPath));
        }
    }
}
