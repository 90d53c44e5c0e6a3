// Stand-in for the game's API (namespaces Mafi.Core.Factory.*, Mafi.Core.Entities.Animations and the
// costs in Mafi.Core): machines, recipes and the builders that register them.
using System.Collections.Generic;
using System.Linq;
using Mafi.Core.Entities.Animations;
using Mafi.Core.Factory.Recipes;
using Mafi.Core.Products;
using Mafi.Core.Prototypes;
using Mafi.Localization;

namespace Mafi.Core
{
    /// <summary>What a building costs to build and run.</summary>
    public sealed class EntityCostsTpl
    {
        public int ConstructionPoints { get; private set; }
        public int MaintenanceT1 { get; private set; }
        public int MaintenanceT2 { get; private set; }
        public int Priority { get; private set; }
        public int Workers { get; private set; }

        public sealed class Builder
        {
            private readonly EntityCostsTpl m_costs = new EntityCostsTpl();

            public Builder CP(int points) { m_costs.ConstructionPoints = points; return this; }
            public Builder MaintenanceT1(int amount) { m_costs.MaintenanceT1 = amount; return this; }
            public Builder MaintenanceT2(int amount) { m_costs.MaintenanceT2 = amount; return this; }
            public Builder Priority(int priority) { m_costs.Priority = priority; return this; }
            public Builder Workers(int workers) { m_costs.Workers = workers; return this; }

            public static implicit operator EntityCostsTpl(Builder builder) => builder.m_costs;
        }
    }
}

namespace Mafi.Core.Entities.Animations
{
    public sealed class AnimationParams
    {
        public bool Loops { get; private set; }

        public static AnimationParams Loop() => new AnimationParams { Loops = true };
    }
}

namespace Mafi.Core.Factory.Machines
{
    public sealed class MachineProto : Proto
    {
        internal readonly List<RecipeProto> m_recipes = new List<RecipeProto>();

        public EntityCostsTpl Costs { get; internal set; }
        public Electricity ElectricityConsumed { get; internal set; }
        public IReadOnlyList<string> Layout { get; internal set; }
        public IReadOnlyList<ID> Categories { get; internal set; }
        public bool ShowTerrainDesignators { get; internal set; }
        public string PrefabPath { get; internal set; }
        public string IconPath { get; internal set; }
        public AnimationParams AnimationParams { get; internal set; }

        /// <summary>The recipes that run in this machine, in the order added.</summary>
        public IReadOnlyList<RecipeProto> Recipes => m_recipes;

        public MachineProto(ID id, Str strings)
            : base(id, strings)
        {
        }
    }

    public sealed class MachineProtoBuilder
    {
        private readonly ProtosDb m_protosDb;

        public MachineProtoBuilder(ProtosDb protosDb)
        {
            m_protosDb = protosDb;
        }

        public State Start(string name, MachineProto.ID id, string comment) => new State(m_protosDb, id, name, comment);

        public sealed class State
        {
            private readonly ProtosDb m_protosDb;
            private readonly MachineProto m_machine;

            internal State(ProtosDb protosDb, MachineProto.ID id, string name, string comment)
            {
                m_protosDb = protosDb;
                m_machine = new MachineProto(id, new Proto.Str(Loc.Str(id.Value + "__name", name, comment)));
            }

            public State Description(string description, string comment)
            {
                m_machine.Strings = new Proto.Str(m_machine.Strings.Name, Loc.Str(m_machine.Id.Value + "__desc", description, comment));
                return this;
            }

            public State SetCost(EntityCostsTpl costs) { m_machine.Costs = costs; return this; }
            public State SetElectricityConsumption(Electricity electricity) { m_machine.ElectricityConsumed = electricity; return this; }
            public State SetLayout(params string[] layout) { m_machine.Layout = layout; return this; }
            public State SetCategories(params Proto.ID[] categories) { m_machine.Categories = categories; return this; }
            public State ShowTerrainDesignatorsOnCreation() { m_machine.ShowTerrainDesignators = true; return this; }
            public State SetPrefabPath(string path) { m_machine.PrefabPath = path; return this; }
            public State SetCustomIconPath(string path) { m_machine.IconPath = path; return this; }
            public State SetAnimationParams(AnimationParams animationParams) { m_machine.AnimationParams = animationParams; return this; }

            /// <summary>Adds the machine to the database and returns it.</summary>
            public MachineProto BuildAndAdd()
            {
                m_protosDb.Add(m_machine);
                return m_machine;
            }
        }
    }
}

namespace Mafi.Core.Factory.Recipes
{
    using Mafi.Core.Factory.Machines;

    public sealed class RecipeProto : Proto
    {
        public MachineProto Machine { get; }
        public IReadOnlyList<(Quantity Quantity, ProductProto Product)> Inputs { get; }
        public IReadOnlyList<(Quantity Quantity, ProductProto Product)> Outputs { get; }
        public Duration Duration { get; }

        public RecipeProto(ID id, Str strings, MachineProto machine, IReadOnlyList<(Quantity, ProductProto)> inputs,
            IReadOnlyList<(Quantity, ProductProto)> outputs, Duration duration)
            : base(id, strings)
        {
            Machine = machine;
            Inputs = inputs;
            Outputs = outputs;
            Duration = duration;
        }
    }

    public sealed class RecipeProtoBuilder
    {
        private readonly ProtosDb m_protosDb;

        public RecipeProtoBuilder(ProtosDb protosDb)
        {
            m_protosDb = protosDb;
        }

        public State Start(string name, RecipeProto.ID id, MachineProto machine) => new State(m_protosDb, id, name, machine);

        public sealed class State
        {
            private readonly ProtosDb m_protosDb;
            private readonly RecipeProto.ID m_id;
            private readonly string m_name;
            private readonly MachineProto m_machine;
            private readonly List<(int, ProductProto.ID)> m_inputs = new List<(int, ProductProto.ID)>();
            private readonly List<(int, ProductProto.ID)> m_outputs = new List<(int, ProductProto.ID)>();
            private Duration m_duration;

            internal State(ProtosDb protosDb, RecipeProto.ID id, string name, MachineProto machine)
            {
                m_protosDb = protosDb;
                m_id = id;
                m_name = name;
                m_machine = machine;
            }

            public State AddInput(int quantity, ProductProto.ID product) { m_inputs.Add((quantity, product)); return this; }
            public State AddOutput(int quantity, ProductProto.ID product) { m_outputs.Add((quantity, product)); return this; }
            public State SetDuration(Duration duration) { m_duration = duration; return this; }

            /// <summary>
            /// Looks each product up, so a product not yet registered fails; then adds the recipe to
            /// the database and to its machine's recipes.
            /// </summary>
            public RecipeProto BuildAndAdd()
            {
                var recipe = new RecipeProto(m_id, new Proto.Str(Loc.Str(m_id.Value + "__name", m_name, "name of a recipe")), m_machine,
                    Resolve(m_inputs), Resolve(m_outputs), m_duration);
                m_protosDb.Add(recipe);
                m_machine.m_recipes.Add(recipe);
                return recipe;
            }

            private List<(Quantity, ProductProto)> Resolve(List<(int Quantity, ProductProto.ID Product)> items)
                => items.Select(item => (new Quantity(item.Quantity), m_protosDb.GetOrThrow<ProductProto>(item.Product))).ToList();
        }
    }
}
