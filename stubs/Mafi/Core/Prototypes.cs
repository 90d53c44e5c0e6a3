// Stand-in for the game's API (namespace Mafi.Core.Prototypes): protos and the database that holds them.
using System;
using System.Collections.Generic;
using System.Linq;
using Mafi.Localization;

namespace Mafi.Core.Prototypes
{
    /// <summary>The base of every registered thing: an id and its texts.</summary>
    public class Proto
    {
        /// <summary>A proto's id; equal ids have equal values.</summary>
        public readonly struct ID : IEquatable<ID>
        {
            public readonly string Value;

            public ID(string value)
            {
                Value = value;
            }

            public static bool operator ==(ID a, ID b) => a.Value == b.Value;
            public static bool operator !=(ID a, ID b) => a.Value != b.Value;

            public bool Equals(ID other) => Value == other.Value;
            public override bool Equals(object obj) => obj is ID other && Equals(other);
            public override int GetHashCode() => Value?.GetHashCode() ?? 0;

            public override string ToString() => Value;
        }

        public readonly struct Str
        {
            public readonly LocStr Name;
            public readonly LocStr Description;

            public Str(LocStr name, LocStr description = default)
            {
                Name = name;
                Description = description;
            }
        }

        public ID Id { get; }

        public Str Strings { get; internal set; }

        public Proto(ID id, Str strings)
        {
            Id = id;
            Strings = strings;
        }

        public override string ToString() => Id.Value;
    }

    /// <summary>Every proto of the game, once each, in the order added.</summary>
    public sealed class ProtosDb
    {
        private readonly Dictionary<Proto.ID, Proto> m_protos = new Dictionary<Proto.ID, Proto>();
        private readonly List<Proto> m_inOrder = new List<Proto>();

        /// <summary>Adds a proto; a second proto with an id already held is refused.</summary>
        public void Add<T>(T proto) where T : Proto
        {
            if (m_protos.ContainsKey(proto.Id))
                throw new InvalidOperationException($"A proto with id '{proto.Id}' is already registered.");
            m_protos.Add(proto.Id, proto);
            m_inOrder.Add(proto);
        }

        public T GetOrThrow<T>(Proto.ID id) where T : Proto
        {
            if (m_protos.TryGetValue(id, out Proto proto) && proto is T found)
                return found;
            throw new KeyNotFoundException($"No proto of type {typeof(T).Name} with id '{id}'.");
        }

        /// <summary>All protos of a type, in the order added.</summary>
        public IEnumerable<T> All<T>() where T : Proto => m_inOrder.OfType<T>();
    }
}
