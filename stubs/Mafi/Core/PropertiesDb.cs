// Stand-in for the game's API (namespace Mafi.Core.PropertiesDb): the colony's properties and their modifiers.
using System.Collections.Generic;

namespace Mafi.Core.PropertiesDb
{
    public sealed class PropertyId<T>
    {
        public readonly string Value;

        public PropertyId(string value)
        {
            Value = value;
        }

        public override string ToString() => Value;
    }

    public interface IProperty<T>
    {
        T Value { get; }

        void AddModifier(PropertyModifier<T> modifier);

        void RemoveModifier(PropertyModifier<T> modifier);
    }

    /// <summary>A change that an owner makes to a property while it is added.</summary>
    public sealed class PropertyModifier<T>
    {
        public T Delta { get; }

        public string Owner { get; }

        public string Label { get; }

        public PropertyModifier(T delta, string owner, string label)
        {
            Delta = delta;
            Owner = owner;
            Label = label;
        }
    }

    public static class PropertyModifiers
    {
        public static PropertyModifier<Percent> Delta(Percent delta, string owner, string label = null)
            => new PropertyModifier<Percent>(delta, owner, label);
    }

    /// <summary>One property for each id, the same one on every call.</summary>
    public sealed class PropsDb
    {
        private readonly Dictionary<string, object> m_properties = new Dictionary<string, object>();

        public IProperty<T> GetProperty<T>(PropertyId<T> id)
        {
            if (!m_properties.TryGetValue(id.Value, out object property))
            {
                // Every property that the mod reads is a percent multiplier.
                property = new PercentProperty();
                m_properties.Add(id.Value, property);
            }
            return (IProperty<T>)property;
        }

        /// <summary>Starts at 100%; its value is that plus the deltas of its modifiers.</summary>
        private sealed class PercentProperty : IProperty<Percent>
        {
            private readonly List<PropertyModifier<Percent>> m_modifiers = new List<PropertyModifier<Percent>>();

            public Percent Value
            {
                get
                {
                    Percent value = 100.Percent();
                    foreach (PropertyModifier<Percent> modifier in m_modifiers)
                        value += modifier.Delta;
                    return value;
                }
            }

            public void AddModifier(PropertyModifier<Percent> modifier) => m_modifiers.Add(modifier);

            public void RemoveModifier(PropertyModifier<Percent> modifier) => m_modifiers.Remove(modifier);
        }
    }
}
