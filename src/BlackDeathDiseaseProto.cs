/*
 * Defines a disease prototype that passes all seven constructor arguments to DiseaseProto
 * unchanged. Its only change to the base class is to name BlackDeathDiseaseTrigger as its custom
 * trigger type.
 */
using System;
using Mafi;
using Mafi.Collections.ImmutableCollections;
using Mafi.Core;
using Mafi.Core.Buildings.Settlements;
using Mafi.Core.Population;
using Mafi.Core.Prototypes;
using Mafi.Localization;
using Mafi.Serialization;

namespace BlackDeathMod
{
  public class BlackDeathDiseaseProto : DiseaseProto
  {
    public override Option<Type> CustomTrigger
    {
      get
      {
        return typeof (BlackDeathDiseaseTrigger);
      }
    }

    public BlackDeathDiseaseProto(
      Proto.ID id,
      Proto.Str strings,
      LocStr reason,
      Percent healthPenalty,
      Percent monthlyMortalityRate,
      int durationInMonths,
      int minDistanceTraveled)
      : base(id, strings, reason, healthPenalty, monthlyMortalityRate, durationInMonths, minDistanceTraveled)
    {
    }
  }
}
