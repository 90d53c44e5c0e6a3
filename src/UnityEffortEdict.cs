/*
 * Defines an edict that, while active, adds a +30 point delta to the maintenance production
 * multiplier, tagged with the prototype id and "MedicalProduction". The one modifier is built from
 * PropsDb, added on activation and removed on deactivation. Enabling and monthly renewal are never
 * refused here. Only base edict state is saved; loading resolves PropsDb, rebuilds the modifier
 * and re-adds it if the edict was active.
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
  /// 齐心协力法令 - 启用期间维护品产量提升30%
  /// </summary>
  [GenerateSerializer(false, null, 0)]
  public class UnityEffortEdict : Edict
  {
    /// <summary>
    /// Readonly, so DeserializeData assigns it through SetField rather than directly.
    /// </summary>
    private readonly PropsDb m_propsDb;
    /// <summary>
    /// Built in the constructor, and again on load. The same modifier instances are then added and
    /// removed, and RemoveModifier needs the instance that was added.
    /// </summary>
    private ImmutableArray<KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>>> m_modifiers;

    public UnityEffortEdict(EdictProto edictProto, UpointsManager upointsManager, ICalendar calendar, CaptainOfficeManager captainOfficeManager, PropsDb propsDb)
      : base(edictProto, upointsManager, calendar, captainOfficeManager)
    {
      this.m_propsDb = propsDb;
      this.InitializeModifiers();
    }

    private void InitializeModifiers()
    {
      List<KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>>> list = new List<KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>>>();
      
      // 提升维护品产量30%
      IProperty<Percent> maintenanceProdProp = this.m_propsDb.GetProperty<Percent>(IdsCore.PropertyIds.MaintenanceProductionMultiplier);
      // Example: a maintenance production multiplier at 100% reads 130% while this modifier is
      // attached.
      PropertyModifier<Percent> maintenanceProdMod = PropertyModifiers.Delta(30.Percent(), this.Prototype.Id.Value, "MedicalProduction");
      list.Add(new KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>>(maintenanceProdProp, maintenanceProdMod));
      
      this.m_modifiers = list.ToImmutableArray<KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>>>();
    }

    protected override bool CanReactivateForNewMonth(out string reasonForNotActive)
    {
      reasonForNotActive = "";
      // Always true with an empty reason, so this override never blocks renewal for a new month.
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
      // Turning on adds each listed modifier and turning off removes those same instances, so a
      // deactivation removes exactly what the activation added.
      if (isActiveNow)
      {
        // 法令生效时，添加修改器
        foreach (KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>> pair in this.m_modifiers)
        {
          pair.Key.AddModifier(pair.Value);
        }
        Log.Info("齐心协力法令已启用：医药相关产能增加30%");
      }
      else
      {
        // 法令失效时，移除修改器
        foreach (KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>> pair in this.m_modifiers)
        {
          pair.Key.RemoveModifier(pair.Value);
        }
        Log.Info("齐心协力法令已禁用");
      }
    }

    public static void Serialize(UnityEffortEdict value, BlobWriter writer)
    {
      if (!writer.TryStartClassSerialization<UnityEffortEdict>(value))
        return;
      writer.EnqueueDataSerialization(value, (obj, w) => ((UnityEffortEdict)obj).SerializeData(w));
    }

    protected override void SerializeData(BlobWriter writer)
    {
      // Writes only base edict state; the PropsDb and modifier list are not stored but recreated
      // in DeserializeData.
      base.SerializeData(writer);
    }

    public static UnityEffortEdict Deserialize(BlobReader reader)
    {
      UnityEffortEdict result;
      if (reader.TryStartClassDeserialization<UnityEffortEdict>(out result))
        reader.EnqueueDataDeserialization(result, (obj2, r) => ((UnityEffortEdict)obj2).DeserializeData(r));
      return result;
    }

    protected override void DeserializeData(BlobReader reader)
    {
      // Reading base state first is what lets the IsActive check below see the saved on/off state.
      base.DeserializeData(reader);
      // Loading skips the constructor, so the PropsDb comes from the loaded game and the modifiers
      // are built again. An edict saved while on puts them back on the loaded game's properties.
      reader.SetField<UnityEffortEdict>(this, "m_propsDb", reader.Resolver.Resolve<PropsDb>());
      this.InitializeModifiers();
      if (this.IsActive)
        this.OnActiveChanged(true);
    }
  }
}
