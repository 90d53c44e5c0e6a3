/*
 * Decides, each time it is asked, whether its disease breaks out. Global gates come first: the
 * game year, the months since the last disease and the total population. Only after those pass are
 * settlements scanned for too much landfill or an unmet food, water or health-care need. The
 * result is either the proto given to the constructor or None. The calendar, proto and settlements
 * manager are saved and restored in a fixed order through cached static delegates.
 */
using System;
using System.Linq;
using Mafi;
using Mafi.Core;
using Mafi.Core.Buildings.Settlements;
using Mafi.Core.Population;
using Mafi.Core.Simulation;
using Mafi.Serialization;

namespace BlackDeathMod
{
  [GenerateSerializer(false, null, 0)]
  public class BlackDeathDiseaseTrigger : IDiseaseTrigger
  {
    // 满足基本条件（游戏年份+冷却时间+总人口）后，依次检查各定居点，第一个满足条件的定居点爆发HSB
    public Option<DiseaseProto> TryToTrigger(int monthSinceLastDisease, int totalPopulation)
    {
      // 游戏年份 <= 5年时不会爆发
      if (this._calendar.CurrentDate.Year <= 5)
        return Option<DiseaseProto>.None;
      
      // 冷却时间12个月
      if (monthSinceLastDisease < 12)
        return Option<DiseaseProto>.None;
      
      // 总人口要达到500才考虑
      if (totalPopulation < 500)
        return Option<DiseaseProto>.None;
      
      // The first settlement that matches ends the scan, and every match returns the same proto,
      // so which settlement matched does not change the result. Example: with a landfill limit of
      // 1000, 30% is 300, so 301 units of landfill alone triggers.
      foreach (Settlement settlement in this._settlementsManager.Settlements)
      {
        // 垃圾量超过当前人口垃圾上限的30%
        bool tooMuchLandfill = settlement.LandfillInSettlement.Value > settlement.LandfillLimitForCurrentPopulation.ScaledBy(30.Percent()).Value;
        
        // 卫生条件太差（食物、水、医疗需求满足度过低）
        bool poorSanitation = false;
        
        // FirstOrDefault yields null when the settlement has no such need, and a missing need
        // never counts as poor sanitation.
        PopNeed foodNeed = settlement.AllNeeds.FirstOrDefault(need => need.Proto.Id == IdsCore.PopNeeds.Food);
        if (foodNeed != null && foodNeed.PercentSatisfiedLastMonth < 50.Percent())
          poorSanitation = true;
        
        PopNeed waterNeed = settlement.AllNeeds.FirstOrDefault(need => need.Proto.Id == IdsCore.PopNeeds.WaterNeed);
        // Food, water and health care are checked in that order, and a later check is skipped once
        // an earlier one has set the flag. Health care uses a lower 40% bar. Example: food at 60%
        // and water at 45% triggers.
        if (!poorSanitation && waterNeed != null && waterNeed.PercentSatisfiedLastMonth < 50.Percent())
          poorSanitation = true;
        
        PopNeed healthNeed = settlement.AllNeeds.FirstOrDefault(need => need.Proto.Id == IdsCore.PopNeeds.HealthCareNeed);
        if (!poorSanitation && healthNeed != null && healthNeed.PercentSatisfiedLastMonth < 40.Percent())
          poorSanitation = true;
        
        // 满足任一条件就爆发疾病
        if (tooMuchLandfill || poorSanitation)
          return this._diseaseProto;
      }
      return Option<DiseaseProto>.None;
    }

    public static void Serialize(BlackDeathDiseaseTrigger value, BlobWriter writer)
    {
      if (!writer.TryStartClassSerialization<BlackDeathDiseaseTrigger>(value))
        return;
      writer.EnqueueDataSerialization(value, BlackDeathDiseaseTrigger.s_serializeDataDelayedAction);
    }

    /// <summary>
    /// The order calendar, proto, settlements manager must match DeserializeData exactly, because
    /// the reader consumes values in sequence.
    /// </summary>
    protected virtual void SerializeData(BlobWriter writer)
    {
      writer.WriteGeneric<ICalendar>(this._calendar);
      writer.WriteGeneric<BlackDeathDiseaseProto>(this._diseaseProto);
      SettlementsManager.Serialize(this._settlementsManager, writer);
    }

    public static BlackDeathDiseaseTrigger Deserialize(BlobReader reader)
    {
      BlackDeathDiseaseTrigger r;
      if (reader.TryStartClassDeserialization<BlackDeathDiseaseTrigger>(out r))
        reader.EnqueueDataDeserialization(r, BlackDeathDiseaseTrigger.s_deserializeDataDelayedAction);
      return r;
    }

    protected virtual void DeserializeData(BlobReader reader)
    {
      // SetField is used because the three fields are readonly.
      reader.SetField<BlackDeathDiseaseTrigger>(this, "_calendar", reader.ReadGenericAs<ICalendar>());
      reader.SetField<BlackDeathDiseaseTrigger>(this, "_diseaseProto", reader.ReadGenericAs<BlackDeathDiseaseProto>());
      reader.SetField<BlackDeathDiseaseTrigger>(this, "_settlementsManager", SettlementsManager.Deserialize(reader));
    }

    public BlackDeathDiseaseTrigger(BlackDeathDiseaseProto diseaseProto, SettlementsManager settlementsManager, ICalendar calendar)
    {
      this._diseaseProto = diseaseProto;
      this._settlementsManager = settlementsManager;
      this._calendar = calendar;
      this._random = new System.Random();
    }

    /// <summary>
    /// Builds the two delegates once, so every Serialize and Deserialize call queues the same
    /// cached instances.
    /// </summary>
    static BlackDeathDiseaseTrigger()
    {
      s_serializeDataDelayedAction = (obj, writer) => ((BlackDeathDiseaseTrigger) obj).SerializeData(writer);
      s_deserializeDataDelayedAction = (obj, reader) => ((BlackDeathDiseaseTrigger) obj).DeserializeData(reader);
    }

    private readonly BlackDeathDiseaseProto _diseaseProto;

    private readonly SettlementsManager _settlementsManager;

    private readonly ICalendar _calendar;

    private readonly System.Random _random;

    private static readonly Action<object, BlobWriter> s_serializeDataDelayedAction;

    private static readonly Action<object, BlobReader> s_deserializeDataDelayedAction;
  }
}
