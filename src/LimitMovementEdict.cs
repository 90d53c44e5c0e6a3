/*
 * Defines an edict that, while active, puts three percent modifiers on global properties: mining
 * multiplier down 15, base health up 10 and disease mortality multiplier down 30. The modifiers
 * are built once from PropsDb, added when the edict turns on and removed when it turns off. The
 * edict imposes no enabling condition of its own and never blocks monthly renewal. Saving stores
 * only base edict state; loading rebuilds the modifiers and reapplies them if the edict was
 * active.
 */
using Mafi;
using Mafi.Base;
using Mafi.Core;
using Mafi.Core.Buildings.Offices;
using Mafi.Core.PropertiesDb;
using Mafi.Core.Population;
using Mafi.Core.Population.Edicts;
using Mafi.Core.Simulation;
using Mafi.Localization;
using Mafi.Serialization;
using Mafi.Collections.ImmutableCollections;
using System.Collections.Generic;

namespace BlackDeathMod
{
  /// <summary>
  /// 限制外出法令 - 降低疾病死亡率30%，基础健康+10%
  /// 负面效果：挖矿效率降低15%
  /// </summary>
  [GenerateSerializer(false, null, 0)]
  public class LimitMovementEdict : Edict
  {
    private readonly PropsDb m_propsDb;
    /// <summary>
    /// Holds the exact modifier instances that OnActiveChanged adds and later removes, since
    /// removal targets the instance that was added.
    /// </summary>
    private ImmutableArray<KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>>> m_modifiers;

    public LimitMovementEdict(EdictProto edictProto, UpointsManager upointsManager, ICalendar calendar, CaptainOfficeManager captainOfficeManager, PropsDb propsDb)
      : base(edictProto, upointsManager, calendar, captainOfficeManager)
    {
      this.m_propsDb = propsDb;
      this.InitializeModifiers();
    }

    private void InitializeModifiers()
    {
      List<KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>>> list = new List<KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>>>();
      
      // 降低挖矿效率15%
      IProperty<Percent> miningMultiplier = this.m_propsDb.GetProperty<Percent>(IdsCore.PropertyIds.MiningMultiplier);
      // All three modifiers carry the prototype id and the "DiseaseControl" tag. As a delta this
      // is -15 points, so a mining multiplier at 100% reads 85% while the edict is on.
      PropertyModifier<Percent> efficiencyReduction = PropertyModifiers.Delta(-15.Percent(), this.Prototype.Id.Value, "DiseaseControl");
      list.Add(new KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>>(miningMultiplier, efficiencyReduction));
      
      // 基础健康提升10%
      IProperty<Percent> healthMultiplier = this.m_propsDb.GetProperty<Percent>(IdsCore.PropertyIds.BaseHealthMultiplier);
      // This delta is positive: +10 points on base health.
      PropertyModifier<Percent> healthIncrease = PropertyModifiers.Delta(10.Percent(), this.Prototype.Id.Value, "DiseaseControl");
      list.Add(new KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>>(healthMultiplier, healthIncrease));
      
      // 降低疾病死亡率30%
      IProperty<Percent> diseaseMortalityMultiplier = this.m_propsDb.GetProperty<Percent>(IdsCore.PropertyIds.DiseaseMortalityMultiplier);
      // A -30 point delta, so a disease mortality multiplier of 100% drops to 70% while active.
      PropertyModifier<Percent> mortalityReduction = PropertyModifiers.Delta(-30.Percent(), this.Prototype.Id.Value, "DiseaseControl");
      list.Add(new KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>>(diseaseMortalityMultiplier, mortalityReduction));
      
      this.m_modifiers = list.ToImmutableArray<KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>>>();
    }

    protected override bool CanReactivateForNewMonth(out string reasonForNotActive)
    {
      reasonForNotActive = "";
      // Returning true with an empty reason means this override never stops the edict from
      // renewing for a new month.
      return true;
    }

    protected override EdictEnableCheckResult CanBeEnabledInternal()
    {
      // Imposes no condition of its own on enabling and gives no explanation.
      return new EdictEnableCheckResult
      {
        CanBeEnabled = true,
        Explanation = ""
      };
    }

    protected override void OnActiveChanged(bool isActiveNow)
    {
      // Add and remove walk the same list, so each removal targets an instance that the matching
      // activation attached.
      if (isActiveNow)
      {
        // 法令生效时，添加修改器
        foreach (KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>> pair in this.m_modifiers)
        {
          pair.Key.AddModifier(pair.Value);
        }
        Log.Info("限制外出法令已启用：工作效率-15%，健康+10%，疾病死亡率-30%");
      }
      else
      {
        // 法令失效时，移除修改器
        foreach (KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>> pair in this.m_modifiers)
        {
          pair.Key.RemoveModifier(pair.Value);
        }
        Log.Info("限制外出法令已禁用");
      }
    }

    public static void Serialize(LimitMovementEdict value, BlobWriter writer)
    {
      if (!writer.TryStartClassSerialization<LimitMovementEdict>(value))
        return;
      writer.EnqueueDataSerialization(value, (obj, w) => ((LimitMovementEdict)obj).SerializeData(w));
    }

    protected override void SerializeData(BlobWriter writer)
    {
      // Nothing of this class is written, because m_propsDb and m_modifiers are rebuilt on load
      // instead of stored.
      base.SerializeData(writer);
    }

    public static LimitMovementEdict Deserialize(BlobReader reader)
    {
      LimitMovementEdict result;
      if (reader.TryStartClassDeserialization<LimitMovementEdict>(out result))
        reader.EnqueueDataDeserialization(result, (obj2, r) => ((LimitMovementEdict)obj2).DeserializeData(r));
      return result;
    }

    protected override void DeserializeData(BlobReader reader)
    {
      // Base state is read first so that the IsActive check below reflects the saved value.
      base.DeserializeData(reader);
      // Loading skips the constructor, so the PropsDb comes from the loaded game and the modifiers
      // are built again. An edict saved while on puts them back on the loaded game's properties.
      reader.SetField<LimitMovementEdict>(this, "m_propsDb", reader.Resolver.Resolve<PropsDb>());
      this.InitializeModifiers();
      if (this.IsActive)
        this.OnActiveChanged(true);
    }
  }
}
