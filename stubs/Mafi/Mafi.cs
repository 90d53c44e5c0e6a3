// Stand-in for the game's API (namespace Mafi): only the members that the mod and the example call.
using System;
using System.Globalization;
using System.Linq;

namespace Mafi
{
    /// <summary>A value or none; a null value converts to none.</summary>
    public readonly struct Option<T>
    {
        public static readonly Option<T> None = default;

        private readonly T m_value;

        public bool HasValue { get; }

        public T Value => HasValue ? m_value : throw new InvalidOperationException("The option has no value.");

        private Option(T value)
        {
            m_value = value;
            HasValue = value != null;
        }

        public static implicit operator Option<T>(T value) => new Option<T>(value);

        public override string ToString() => HasValue ? m_value.ToString() : "None";
    }

    /// <summary>Writes one line a message on standard output, with its level.</summary>
    public static class Log
    {
        public static void Info(string message) => Console.WriteLine("[Info] " + message);

        public static void Warning(string message) => Console.WriteLine("[Warning] " + message);
    }

    /// <summary>A percentage kept in thousandths of a percent, so that 0.8% is exact.</summary>
    public readonly struct Percent : IEquatable<Percent>
    {
        /// <summary>Thousandths of a percent: 100% is 100000.</summary>
        public readonly int RawValue;

        internal Percent(int rawValue)
        {
            RawValue = rawValue;
        }

        public static Percent operator -(Percent p) => new Percent(-p.RawValue);
        public static Percent operator +(Percent a, Percent b) => new Percent(a.RawValue + b.RawValue);
        public static bool operator <(Percent a, Percent b) => a.RawValue < b.RawValue;
        public static bool operator >(Percent a, Percent b) => a.RawValue > b.RawValue;
        public static bool operator ==(Percent a, Percent b) => a.RawValue == b.RawValue;
        public static bool operator !=(Percent a, Percent b) => a.RawValue != b.RawValue;

        public bool Equals(Percent other) => RawValue == other.RawValue;
        public override bool Equals(object obj) => obj is Percent other && Equals(other);
        public override int GetHashCode() => RawValue;

        public override string ToString() => Thousandths.Format(RawValue) + "%";
    }

    /// <summary>Unity points, kept in thousandths.</summary>
    public readonly struct Upoints
    {
        public readonly int RawValue;

        internal Upoints(int rawValue)
        {
            RawValue = rawValue;
        }

        public override string ToString() => Thousandths.Format(RawValue);
    }

    /// <summary>An amount of a product.</summary>
    public readonly struct Quantity
    {
        public readonly int Value;

        public Quantity(int value)
        {
            Value = value;
        }

        /// <summary>This quantity times the percentage, rounded to the nearest whole unit.</summary>
        public Quantity ScaledBy(Percent percent)
            => new Quantity((int)Math.Round(Value * (decimal)percent.RawValue / 100000, MidpointRounding.AwayFromZero));

        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
    }

    public readonly struct Duration
    {
        public readonly int Seconds;

        internal Duration(int seconds)
        {
            Seconds = seconds;
        }

        public override string ToString() => Seconds + "s";
    }

    public readonly struct Electricity
    {
        public readonly int Kw;

        internal Electricity(int kw)
        {
            Kw = kw;
        }

        public override string ToString() => Kw + " kW";
    }

    /// <summary>Builds the game's units from plain numbers: <c>15.Percent()</c>, <c>300.Kw()</c>.</summary>
    public static class UnitsExtensions
    {
        public static Percent Percent(this int percent) => new Percent(percent * 1000);
        public static Percent Percent(this double percent) => new Percent(Thousandths.Of(percent));
        public static Upoints Upoints(this int upoints) => new Upoints(upoints * 1000);
        public static Upoints Upoints(this double upoints) => new Upoints(Thousandths.Of(upoints));
        public static Duration Seconds(this int seconds) => new Duration(seconds);
        public static Electricity Kw(this int kw) => new Electricity(kw);
    }

    internal static class Thousandths
    {
        public static int Of(double value) => (int)Math.Round(value * 1000, MidpointRounding.AwayFromZero);

        public static string Format(int thousandths) => (thousandths / 1000m).ToString("0.###", CultureInfo.InvariantCulture);
    }

    public sealed class VersionSlim
    {
    }

    public sealed class DependencyResolverBuilder
    {
    }

    /// <summary>Hands out, by type, the game's objects that it was made with.</summary>
    public sealed class DependencyResolver
    {
        private readonly object[] m_instances;

        public DependencyResolver(params object[] instances)
        {
            m_instances = instances;
        }

        public T Resolve<T>() => m_instances.OfType<T>().First();
    }

    public enum RegistrationMode
    {
        AsEverything,
    }

    /// <summary>Marks a class that the game registers as a dependency; the stand-in reads none of its values.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class GlobalDependencyAttribute : Attribute
    {
        public GlobalDependencyAttribute(RegistrationMode registrationMode, bool firstFlag, bool secondFlag)
        {
        }
    }
}

namespace Mafi.Collections
{
    public class Dict<TKey, TValue> : System.Collections.Generic.Dictionary<TKey, TValue>
    {
    }
}

namespace Mafi.Collections.ImmutableCollections
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>An array that cannot change once made.</summary>
    public readonly struct ImmutableArray<T>
    {
        private readonly T[] m_items;

        internal ImmutableArray(T[] items)
        {
            m_items = items;
        }

        public Enumerator GetEnumerator() => new Enumerator(m_items);

        public sealed class Enumerator : IDisposable
        {
            private readonly T[] m_items;
            private int m_index = -1;

            internal Enumerator(T[] items)
            {
                m_items = items;
            }

            public T Current => m_items[m_index];

            public bool MoveNext() => ++m_index < m_items.Length;

            public void Dispose()
            {
            }
        }
    }

    public static class ImmutableArray
    {
        public static ImmutableArray<T> ToImmutableArray<T>(IEnumerable<T> items) => new ImmutableArray<T>(items.ToArray());
    }
}
