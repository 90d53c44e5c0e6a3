// Stand-in for the game's API (namespace Mafi.Core.Population): diseases, needs and medical supplies.
using System;
using Mafi.Core.Prototypes;
using Mafi.Localization;

namespace Mafi.Core.Population
{
    public class DiseaseProto : Proto
    {
        public LocStr Reason { get; }

        public Percent HealthPenalty { get; }

        public Percent MonthlyMortalityRate { get; }

        public int DurationInMonths { get; }

        public int MinDistanceTraveled { get; }

        /// <summary>
        /// The class that the game creates, with this proto, the SettlementsManager and the calendar,
        /// to decide each month whether this disease breaks out; none by default.
        /// </summary>
        public virtual Option<Type> CustomTrigger => Option<Type>.None;

        public DiseaseProto(ID id, Str strings, LocStr reason, Percent healthPenalty, Percent monthlyMortalityRate, int durationInMonths, int minDistanceTraveled)
            : base(id, strings)
        {
            Reason = reason;
            HealthPenalty = healthPenalty;
            MonthlyMortalityRate = monthlyMortalityRate;
            DurationInMonths = durationInMonths;
            MinDistanceTraveled = minDistanceTraveled;
        }
    }

    /// <summary>Asked by the game each month; gives back the disease that breaks out, if any.</summary>
    public interface IDiseaseTrigger
    {
        Option<DiseaseProto> TryToTrigger(int monthSinceLastDisease, int totalPopulation);
    }

    public sealed class PopNeedProto : Proto
    {
        public PopNeedProto(ID id, Str strings)
            : base(id, strings)
        {
        }
    }

    /// <summary>A need of a settlement; the game sets how well it was met last month.</summary>
    public sealed class PopNeed
    {
        public PopNeedProto Proto { get; }

        public Percent PercentSatisfiedLastMonth { get; set; }

        public PopNeed(PopNeedProto proto)
        {
            Proto = proto;
        }
    }

    public sealed class UpointsManager
    {
    }

    /// <summary>What a product gives as medical supplies.</summary>
    public sealed class MedicalSuppliesParam
    {
        public Upoints QualityPoints { get; }

        public Percent InfectionReduction { get; }

        public Percent DiseaseChance { get; }

        public MedicalSuppliesParam(Upoints qualityPoints, Percent infectionReduction, Percent diseaseChance)
        {
            QualityPoints = qualityPoints;
            InfectionReduction = infectionReduction;
            DiseaseChance = diseaseChance;
        }
    }
}
