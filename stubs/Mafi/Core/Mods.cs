// Stand-in for the game's API (namespaces Mafi.Core.Mods and Mafi.Core.Game): how the game loads a mod
// and hands it the registrator.
using System;
using System.Reflection;
using Mafi.Base;
using Mafi.Core.Factory.Machines;
using Mafi.Core.Factory.Recipes;
using Mafi.Core.Population;
using Mafi.Core.Products;
using Mafi.Core.Prototypes;
using Mafi.Localization;

namespace Mafi.Core.Game
{
    public interface IConfig
    {
    }
}

namespace Mafi.Core.Mods
{
    /// <summary>What the game calls on a mod, in this order, and Dispose at the end.</summary>
    public interface IMod : IDisposable
    {
        void RegisterPrototypes(ProtoRegistrator registrator);

        void RegisterDependencies(DependencyResolverBuilder depBuilder, ProtosDb protosDb, bool gameWasLoaded);

        void EarlyInit(DependencyResolver resolver);

        void Initialize(DependencyResolver resolver, bool gameWasLoaded);
    }

    public interface IModData
    {
        void RegisterData(ProtoRegistrator registrator);
    }

    /// <summary>The mod's manifest; the game makes it.</summary>
    public sealed class ModManifest
    {
    }

    public sealed class ModJsonConfig
    {
        public ModJsonConfig(IMod mod)
        {
        }
    }

    /// <summary>
    /// What a mod registers its content through. The game's own content is registered before any
    /// mod's, so a new registrator's database already holds the game's products and needs.
    /// </summary>
    public sealed class ProtoRegistrator
    {
        public ProtosDb PrototypesDb { get; } = new ProtosDb();

        public MachineProtoBuilder MachineProtoBuilder { get; }

        public RecipeProtoBuilder RecipeProtoBuilder { get; }

        public ProtoRegistrator()
        {
            MachineProtoBuilder = new MachineProtoBuilder(PrototypesDb);
            RecipeProtoBuilder = new RecipeProtoBuilder(PrototypesDb);
            foreach (FieldInfo field in typeof(Ids.Products).GetFields())
                PrototypesDb.Add(new ProductProto(GameId(field), GameStrings(field), null, null));
            foreach (FieldInfo field in typeof(IdsCore.PopNeeds).GetFields())
                PrototypesDb.Add(new PopNeedProto(GameId(field), GameStrings(field)));
        }

        public void RegisterData<T>() where T : IModData, new() => new T().RegisterData(this);

        private static Proto.ID GameId(FieldInfo field) => (Proto.ID)field.GetValue(null);

        private static Proto.Str GameStrings(FieldInfo field) => new Proto.Str(Loc.Str(GameId(field).Value + "__name", field.Name, ""));
    }
}
