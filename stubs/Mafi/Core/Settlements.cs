// Stand-in for the game's API (namespaces Mafi.Core.Buildings.*, Mafi.Core.Simulation): the colony's
// settlements and calendar, as the game sets them, with their saving.
using System.Collections.Generic;
using Mafi.Core.Population;
using Mafi.Serialization;

namespace Mafi.Core.Buildings.Settlements
{
    public sealed class Settlement
    {
        private readonly List<PopNeed> m_needs;

        public Quantity LandfillInSettlement { get; }

        public Quantity LandfillLimitForCurrentPopulation { get; }

        /// <summary>Only the needs that the game gave the settlement.</summary>
        public IReadOnlyList<PopNeed> AllNeeds => m_needs;

        public Settlement(Quantity landfillInSettlement, Quantity landfillLimitForCurrentPopulation, IEnumerable<PopNeed> needs)
        {
            LandfillInSettlement = landfillInSettlement;
            LandfillLimitForCurrentPopulation = landfillLimitForCurrentPopulation;
            m_needs = new List<PopNeed>(needs);
        }
    }

    public sealed class SettlementsManager
    {
        private List<Settlement> m_settlements = new List<Settlement>();

        /// <summary>In the order that the game added them.</summary>
        public IReadOnlyList<Settlement> Settlements => m_settlements;

        public void Add(Settlement settlement) => m_settlements.Add(settlement);

        public static void Serialize(SettlementsManager value, BlobWriter writer)
        {
            if (writer.TryStartClassSerialization(value))
                writer.EnqueueDataSerialization(value, (obj, w) => ((SettlementsManager)obj).SerializeData(w));
        }

        private void SerializeData(BlobWriter writer)
        {
            writer.WriteInt(m_settlements.Count);
            foreach (Settlement settlement in m_settlements)
            {
                writer.WriteInt(settlement.LandfillInSettlement.Value);
                writer.WriteInt(settlement.LandfillLimitForCurrentPopulation.Value);
                writer.WriteInt(settlement.AllNeeds.Count);
                foreach (PopNeed need in settlement.AllNeeds)
                {
                    writer.WriteGeneric(need.Proto);
                    writer.WriteInt(need.PercentSatisfiedLastMonth.RawValue);
                }
            }
        }

        public static SettlementsManager Deserialize(BlobReader reader)
        {
            if (reader.TryStartClassDeserialization(out SettlementsManager value))
                reader.EnqueueDataDeserialization(value, (obj, r) => ((SettlementsManager)obj).DeserializeData(r));
            return value;
        }

        private void DeserializeData(BlobReader reader)
        {
            m_settlements = new List<Settlement>();
            for (int count = reader.ReadInt(); count > 0; count--)
            {
                var landfill = new Quantity(reader.ReadInt());
                var limit = new Quantity(reader.ReadInt());
                var needs = new List<PopNeed>();
                for (int needCount = reader.ReadInt(); needCount > 0; needCount--)
                    needs.Add(new PopNeed(reader.ReadGenericAs<PopNeedProto>()) { PercentSatisfiedLastMonth = new Percent(reader.ReadInt()) });
                m_settlements.Add(new Settlement(landfill, limit, needs));
            }
        }
    }
}

namespace Mafi.Core.Buildings.Offices
{
    public sealed class CaptainOfficeManager
    {
    }
}

namespace Mafi.Core.Simulation
{
    public readonly struct GameDate
    {
        public readonly int Year;

        public GameDate(int year)
        {
            Year = year;
        }
    }

    public interface ICalendar
    {
        GameDate CurrentDate { get; }
    }

    /// <summary>The game's calendar; the game sets the current date.</summary>
    public sealed class Calendar : ICalendar
    {
        public GameDate CurrentDate { get; set; }

        public static void Serialize(Calendar value, BlobWriter writer)
        {
            if (writer.TryStartClassSerialization(value))
                writer.EnqueueDataSerialization(value, (obj, w) => w.WriteInt(((Calendar)obj).CurrentDate.Year));
        }

        public static Calendar Deserialize(BlobReader reader)
        {
            if (reader.TryStartClassDeserialization(out Calendar value))
                reader.EnqueueDataDeserialization(value, (obj, r) => ((Calendar)obj).CurrentDate = new GameDate(r.ReadInt()));
            return value;
        }
    }
}
