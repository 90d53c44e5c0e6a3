/*
 * Defines five edicts that, while active, push fixed percentage deltas onto global game
 * properties, plus a mod-data class that registers one category and one proto per edict. Each
 * edict class looks up its properties in the PropsDb when it is built, pairs each property with a
 * Delta modifier whose owner is the proto's id, and keeps the pairs in an immutable array. When
 * the active state changes, the same modifier objects are added to or removed from their
 * properties, so the pair list must stay the same between the two calls. On load each class gets
 * PropsDb again, rebuilds its pairs and applies them again if the edict was active. None of the
 * classes writes its own fields to the save.
 */
using System.Collections.Generic;
using Mafi;
using Mafi.Collections.ImmutableCollections;
using Mafi.Core.Buildings.Offices;
using Mafi.Core.Population;
using Mafi.Core.Population.Edicts;
using Mafi.Core.PropertiesDb;
using Mafi.Core.Prototypes;
using Mafi.Core.Simulation;
using Mafi.Localization;
using Mafi.Serialization;
using static Mafi.Core.IdsCore;
using Mafi.Core.Mods;
using BlackDeathMod;
namespace BlackDeathMod
{

/// <summary>
/// While active, this edict applies three deltas, each on a global Percent property: recipe
/// efficiency -15, base health +10 and disease mortality -30. The four classes after it repeat the
/// same members with a different property list and log text, so a change to this shared pattern has
/// to be made in all five.
/// </summary>
[GenerateSerializer(false, null, 0)]
public class LimitMovementEdict : Edict
{
    /// <summary>
    /// Readonly, so it gets a value only in the constructor and through reader.SetField on load;
    /// SetField finds it by the string "m_propsDb", which must change with any rename.
    /// </summary>
    private readonly PropsDb m_propsDb;

    // 存储所有属性修改器
    private ImmutableArray<KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>>> m_modifiers;

    /// <summary>
    /// The base constructor receives the proto and runs before this body, which is what lets
    /// InitializeModifiers read Prototype.Id here.
    /// </summary>
    public LimitMovementEdict(
        EdictProto edictProto,
        UpointsManager upointsManager,
        ICalendar calendar,
        CaptainOfficeManager captainOfficeManager,
        PropsDb propsDb)
        : base(edictProto, upointsManager, calendar, captainOfficeManager)
    {
        // Must come before InitializeModifiers, since every property lookup there goes through
        // m_propsDb; with the two lines swapped, the lookups would run on an unset field.
        m_propsDb = propsDb;
        InitializeModifiers();
    }

    // 初始化所有属性修改器
    private void InitializeModifiers()
    {
        // Pairs are collected in a mutable list and frozen at the end; each entry holds the
        // property and the exact modifier object, so disabling removes the same instance that
        // enabling added.
        var modifiers = new List<KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>>>();
        
        // 效率类属性：所有配方效率-15% (-15%)
        var efficiencyProp = m_propsDb.GetProperty<Percent>(PropertyIds.RecipesEfficiencyMultiplier);
        // The owner argument is the proto id's value, shared by every modifier of this edict;
        // unlike the two calls below, this one passes no label.
        var efficiencyMod = PropertyModifiers.Delta(-15.Percent(), Prototype.Id.Value);
        modifiers.Add(new KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>>(efficiencyProp, efficiencyMod));
        var healthProp = m_propsDb.GetProperty<Percent>(PropertyIds.BaseHealthMultiplier);
        // StrictPreventionEdict uses the same label, LockdownHealth, on this same property, paired
        // there with that edict's own proto id.
        var healthMod = PropertyModifiers.Delta(10.Percent(), Prototype.Id.Value, "LockdownHealth");
        modifiers.Add(new KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>>(healthProp, healthMod));
        
        // 疫病死亡-30% (-30%)
        var diseaseProp = m_propsDb.GetProperty<Percent>(PropertyIds.DiseaseMortalityMultiplier);
        // With this edict and StrictPreventionEdict both on, DiseaseMortalityMultiplier carries
        // two deltas: -30 from here and -10 from there.
        var diseaseMod = PropertyModifiers.Delta(-30.Percent(), Prototype.Id.Value, "DiseaseControl");
        modifiers.Add(new KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>>(diseaseProp, diseaseMod));
        // Each call makes new modifier objects and replaces the whole array; the list order
        // (efficiency, health, disease) is the order in which OnActiveChanged adds and removes
        // them.
        m_modifiers = ImmutableArray.ToImmutableArray(modifiers);
    }

    // 检查是否可以重新激活（新月）
    protected override bool CanReactivateForNewMonth(out string reasonForNotActive)
    {
        // This class sets no condition for keeping the edict on into a new month, so it reports
        // true with an empty reason.
        reasonForNotActive = "";
        return true;
    }

    // 检查是否可以启用
    protected override Edict.EdictEnableCheckResult CanBeEnabledInternal()
    {
        // Enabling is never refused here, which is why Explanation stays empty.
        return new Edict.EdictEnableCheckResult
        {
            CanBeEnabled = true,
            Explanation = ""
        };
    }

    // 激活状态变更处理
    protected override void OnActiveChanged(bool isActiveNow)
    {
        // One enumerator serves whichever branch runs, and the using block disposes of it in both
        // cases.
        using (var enumerator = m_modifiers.GetEnumerator())
        {
            if (isActiveNow)
            {
                while (enumerator.MoveNext())
                {
                    var item = enumerator.Current;
                    // AddModifier gets the stored object itself; RemoveModifier on disable relies
                    // on getting these same objects back from m_modifiers.
                    item.Key.AddModifier(item.Value);
                }

                // Logged only after every modifier in the array has been added.
                Log.Info("限制外出法令已启用：工作场所降低15%的效率，从而获得疾病的控制防止其扩散居民健康 +10%,疾病死亡率 -30%");
            }
            else
            {
                // Walks the same three entries in the same order, so the three RemoveModifier
                // calls match the three adds.
                while (enumerator.MoveNext())
                {
                    var item = enumerator.Current;
                    item.Key.RemoveModifier(item.Value);
                }

                Log.Info("限制外出法令已禁用");
            }
        }
    }

    // 序列化/反序列化
    public static void Serialize(LimitMovementEdict value, BlobWriter writer)
    {
        // Data is written only when TryStartClassSerialization returns true; even then the write
        // is queued, and the lambda casts back to this type to reach the protected SerializeData.
        if (writer.TryStartClassSerialization<LimitMovementEdict>(value))
        {
            writer.EnqueueDataSerialization(value, (obj, w) => ((LimitMovementEdict)obj).SerializeData(w));
        }
    }

    /// <summary>
    /// No fields of this class are saved. m_modifiers is rebuilt by the constructor and on load, so
    /// stored data has nothing to carry for it.
    /// </summary>
    protected override void SerializeData(BlobWriter writer)
    {
        base.SerializeData(writer);
    }

    public static LimitMovementEdict Deserialize(BlobReader reader)
    {
        // The instance comes out through obj; reading its data is queued here rather than done
        // inline, and the queued callback is what runs DeserializeData on it.
        if (reader.TryStartClassDeserialization<LimitMovementEdict>(out var obj))
        {
            reader.EnqueueDataDeserialization(obj, (obj2, r) => ((LimitMovementEdict)obj2).DeserializeData(r));
        }

        return obj;
    }

    /// <summary>
    /// This must read exactly what SerializeData writes. Both save only the base state, so adding a
    /// field means changing both in the same order.
    /// </summary>
    protected override void DeserializeData(BlobReader reader)
    {
        // The base part is read first, so the inherited state read by the IsActive check below is
        // already loaded.
        base.DeserializeData(reader);
        // Loading skips the constructor, so the PropsDb comes from the loaded game and the modifiers
        // are built again. An edict saved while on puts them back on the loaded game's properties.
        reader.SetField(this, "m_propsDb", reader.Resolver.Resolve<PropsDb>());
        // Has to follow the SetField line, because InitializeModifiers looks up every property
        // through m_propsDb.
        InitializeModifiers();
        if (IsActive)
        {
            // Applies the modifiers through the normal activation path, so the enable message is
            // logged again each time an active edict is loaded.
            OnActiveChanged(true);
        }
    }
}

/// <summary>
/// While active, applies a single +30 delta to MaintenanceProductionMultiplier; every other member
/// follows LimitMovementEdict step for step, including the rebuild on load.
/// </summary>
[GenerateSerializer(false, null, 0)]
public class UnityEffortEdict : Edict
{
    /// <summary>
    /// Set on creation and on load through the name string in DeserializeData; keep that string in
    /// step with the field name.
    /// </summary>
    private readonly PropsDb m_propsDb;

    /// <summary>
    /// Holds one pair in this class, so each change of active state makes exactly one AddModifier
    /// or RemoveModifier call.
    /// </summary>
    private ImmutableArray<KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>>> m_modifiers;

    public UnityEffortEdict(
        EdictProto edictProto,
        UpointsManager upointsManager,
        ICalendar calendar,
        CaptainOfficeManager captainOfficeManager,
        PropsDb propsDb)
        : base(edictProto, upointsManager, calendar, captainOfficeManager)
    {
        // Assigned before InitializeModifiers, which reads it for the property lookup.
        m_propsDb = propsDb;
        InitializeModifiers();
    }

    private void InitializeModifiers()
    {
        var modifiers = new List<KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>>>();

        // Looked up through m_propsDb, so after a load this is the loaded game's property object.
        var maintenanceProdProp = m_propsDb.GetProperty<Percent>(PropertyIds.MaintenanceProductionMultiplier);
        // This is a +30% delta on MaintenanceProductionMultiplier. The null label is passed where the
        // other edicts pass a text label.
        var maintenanceProdMod = PropertyModifiers.Delta(30.Percent(), Prototype.Id.Value, null);
        modifiers.Add(new KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>>(maintenanceProdProp, maintenanceProdMod));
        // Frozen so that enable and disable walk the same single entry.
        m_modifiers = ImmutableArray.ToImmutableArray(modifiers);
    }

    protected override bool CanReactivateForNewMonth(out string reasonForNotActive)
    {
        // No monthly condition here; the edict always reports that it may stay on.
        reasonForNotActive = "";
        return true;
    }

    protected override Edict.EdictEnableCheckResult CanBeEnabledInternal()
    {
        // This override always allows enabling.
        return new Edict.EdictEnableCheckResult
        {
            CanBeEnabled = true,
            Explanation = ""
        };
    }

    protected override void OnActiveChanged(bool isActiveNow)
    {
        using (var enumerator = m_modifiers.GetEnumerator())
        {
            if (isActiveNow)
            {
                while (enumerator.MoveNext())
                {
                    var item = enumerator.Current;
                    // The stored modifier object is added as it is, so the remove branch can pass
                    // the same object back.
                    item.Key.AddModifier(item.Value);
                }

                Log.Info("齐心协力法令已启用：医药相关产能增加，维护 / 医药产能 +30%");
            }
            else
            {
                while (enumerator.MoveNext())
                {
                    var item = enumerator.Current;
                    // Removes the one maintenance modifier that enable added.
                    item.Key.RemoveModifier(item.Value);
                }

                Log.Info("齐心协力法令已禁用");
            }
        }
    }

    public static void Serialize(UnityEffortEdict value, BlobWriter writer)
    {
        // Same queued write as the other edicts; nothing beyond the base state is written.
        if (writer.TryStartClassSerialization<UnityEffortEdict>(value))
        {
            writer.EnqueueDataSerialization(value, (obj, w) => ((UnityEffortEdict)obj).SerializeData(w));
        }
    }

    protected override void SerializeData(BlobWriter writer)
    {
        base.SerializeData(writer);
    }

    public static UnityEffortEdict Deserialize(BlobReader reader)
    {
        // The returned instance gets its data when the queued callback runs.
        if (reader.TryStartClassDeserialization<UnityEffortEdict>(out var obj))
        {
            reader.EnqueueDataDeserialization(obj, (obj2, r) => ((UnityEffortEdict)obj2).DeserializeData(r));
        }

        return obj;
    }

    protected override void DeserializeData(BlobReader reader)
    {
        // The base state is read first, so IsActive is ready for the check below.
        base.DeserializeData(reader);
        // Loading skips the constructor, so the PropsDb comes from the loaded game and the modifiers
        // are built again. An edict saved while on puts them back on the loaded game's properties.
        reader.SetField(this, "m_propsDb", reader.Resolver.Resolve<PropsDb>());
        // The rebuild needs the m_propsDb set on the line above.
        InitializeModifiers();
        if (IsActive)
        {
            // An edict saved while active gets its +30 maintenance production delta back on the
            // loaded game's property.
            OnActiveChanged(true);
        }
    }
}

/// <summary>
/// While active, raises UnityProductionMultiplier by 10 and FarmWaterConsumptionMultiplier by 50;
/// the rest mirrors the other edicts.
/// </summary>
[GenerateSerializer(false, null, 0)]
public class SufficientSupplyEdict : Edict
{
    /// <summary>
    /// Set by name through SetField on load, like the other edicts.
    /// </summary>
    private readonly PropsDb m_propsDb;

    /// <summary>
    /// Two entries: unity first, then farm water.
    /// </summary>
    private ImmutableArray<KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>>> m_modifiers;

    public SufficientSupplyEdict(
        EdictProto edictProto,
        UpointsManager upointsManager,
        ICalendar calendar,
        CaptainOfficeManager captainOfficeManager,
        PropsDb propsDb)
        : base(edictProto, upointsManager, calendar, captainOfficeManager)
    {
        // Assigned before InitializeModifiers, which uses it for both lookups.
        m_propsDb = propsDb;
        InitializeModifiers();
    }

    private void InitializeModifiers()
    {
        var modifiers = new List<KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>>>();

        // 凝聚力产出 +10%
        var unityProp = m_propsDb.GetProperty<Percent>(PropertyIds.UnityProductionMultiplier);
        var unityMod = PropertyModifiers.Delta(10.Percent(), Prototype.Id.Value, "FarmSupply");
        modifiers.Add(new KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>>(unityProp, unityMod));
        
        // 农场耗水 +50%
        var waterProp = m_propsDb.GetProperty<Percent>(PropertyIds.FarmWaterConsumptionMultiplier);
        // StrictPreventionEdict adds its own +15 delta to this same property, so with both edicts
        // on, the property carries +50 and +15 as two separate modifiers.
        var waterMod = PropertyModifiers.Delta(50.Percent(), Prototype.Id.Value, "FarmWater");
        modifiers.Add(new KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>>(waterProp, waterMod));
        // The array order (unity, then water) is the order used for adding and removing.
        m_modifiers = ImmutableArray.ToImmutableArray(modifiers);
    }

    protected override bool CanReactivateForNewMonth(out string reasonForNotActive)
    {
        // Always true with an empty reason: this class has no monthly condition.
        reasonForNotActive = "";
        return true;
    }

    protected override Edict.EdictEnableCheckResult CanBeEnabledInternal()
    {
        // Never refused here.
        return new Edict.EdictEnableCheckResult
        {
            CanBeEnabled = true,
            Explanation = ""
        };
    }

    protected override void OnActiveChanged(bool isActiveNow)
    {
        using (var enumerator = m_modifiers.GetEnumerator())
        {
            if (isActiveNow)
            {
                while (enumerator.MoveNext())
                {
                    var item = enumerator.Current;
                    // Adds both stored modifiers; disabling must hand back these exact objects.
                    item.Key.AddModifier(item.Value);
                }

                Log.Info("充足供应法令已启用：农场产出+10%凝聚力，耗水增加50%");
            }
            else
            {
                while (enumerator.MoveNext())
                {
                    var item = enumerator.Current;
                    // Two removals, matching the two adds.
                    item.Key.RemoveModifier(item.Value);
                }

                Log.Info("充足供应法令已禁用");
            }
        }
    }

    public static void Serialize(SufficientSupplyEdict value, BlobWriter writer)
    {
        // Queued write; only the base state goes into the save.
        if (writer.TryStartClassSerialization<SufficientSupplyEdict>(value))
        {
            writer.EnqueueDataSerialization(value, (obj, w) => ((SufficientSupplyEdict)obj).SerializeData(w));
        }
    }

    protected override void SerializeData(BlobWriter writer)
    {
        base.SerializeData(writer);
    }

    public static SufficientSupplyEdict Deserialize(BlobReader reader)
    {
        // The returned object's data arrives through the queued callback.
        if (reader.TryStartClassDeserialization<SufficientSupplyEdict>(out var obj))
        {
            reader.EnqueueDataDeserialization(obj, (obj2, r) => ((SufficientSupplyEdict)obj2).DeserializeData(r));
        }

        return obj;
    }

    protected override void DeserializeData(BlobReader reader)
    {
        // The base state is read first, so IsActive holds its loaded value below.
        base.DeserializeData(reader);
        // Loading skips the constructor, so the PropsDb comes from the loaded game and the modifiers
        // are built again. An edict saved while on puts them back on the loaded game's properties.
        reader.SetField(this, "m_propsDb", reader.Resolver.Resolve<PropsDb>());
        // Runs after SetField, so both lookups use the loaded game's PropsDb.
        InitializeModifiers();
        if (IsActive)
        {
            // Puts both deltas back when the saved edict was active.
            OnActiveChanged(true);
        }
    }
}

/// <summary>
/// While active, raises TrucksCapacityMultiplier by 15; that is this edict's only modifier.
/// </summary>
[GenerateSerializer(false, null, 0)]
public class UnifiedAllocationEdict : Edict
{
    private readonly PropsDb m_propsDb;

    /// <summary>
    /// One entry, so each change of active state makes a single add or remove call.
    /// </summary>
    private ImmutableArray<KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>>> m_modifiers;

    public UnifiedAllocationEdict(
        EdictProto edictProto,
        UpointsManager upointsManager,
        ICalendar calendar,
        CaptainOfficeManager captainOfficeManager,
        PropsDb propsDb)
        : base(edictProto, upointsManager, calendar, captainOfficeManager)
    {
        // Must be set before InitializeModifiers reads it.
        m_propsDb = propsDb;
        InitializeModifiers();
    }

    private void InitializeModifiers()
    {
        var modifiers = new List<KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>>>();

        // 货车运力增强15%
        var truckProp = m_propsDb.GetProperty<Percent>(PropertyIds.TrucksCapacityMultiplier);
        // The owner is the proto id's value, with the label TruckCapacity.
        var truckMod = PropertyModifiers.Delta(15.Percent(), Prototype.Id.Value, "TruckCapacity");
        modifiers.Add(new KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>>(truckProp, truckMod));
        
        // Frozen as a one-element array.
        m_modifiers = ImmutableArray.ToImmutableArray(modifiers);
    }

    protected override bool CanReactivateForNewMonth(out string reasonForNotActive)
    {
        // No monthly condition; always true with an empty reason.
        reasonForNotActive = "";
        return true;
    }

    protected override Edict.EdictEnableCheckResult CanBeEnabledInternal()
    {
        // Enabling is always allowed here.
        return new Edict.EdictEnableCheckResult
        {
            CanBeEnabled = true,
            Explanation = ""
        };
    }

    protected override void OnActiveChanged(bool isActiveNow)
    {
        using (var enumerator = m_modifiers.GetEnumerator())
        {
            if (isActiveNow)
            {
                while (enumerator.MoveNext())
                {
                    var item = enumerator.Current;
                    // Adds the single truck capacity modifier object.
                    item.Key.AddModifier(item.Value);
                }

                Log.Info("统一调配法令已启用：货车运力增强15%，优先医药相关需求供给");
            }
            else
            {
                while (enumerator.MoveNext())
                {
                    var item = enumerator.Current;
                    // Removes that same object.
                    item.Key.RemoveModifier(item.Value);
                }

                Log.Info("统一调配法令已禁用");
            }
        }
    }

    public static void Serialize(UnifiedAllocationEdict value, BlobWriter writer)
    {
        // Queued write of the base state only.
        if (writer.TryStartClassSerialization<UnifiedAllocationEdict>(value))
        {
            writer.EnqueueDataSerialization(value, (obj, w) => ((UnifiedAllocationEdict)obj).SerializeData(w));
        }
    }

    protected override void SerializeData(BlobWriter writer)
    {
        base.SerializeData(writer);
    }

    public static UnifiedAllocationEdict Deserialize(BlobReader reader)
    {
        // Data is read later through the queued DeserializeData.
        if (reader.TryStartClassDeserialization<UnifiedAllocationEdict>(out var obj))
        {
            reader.EnqueueDataDeserialization(obj, (obj2, r) => ((UnifiedAllocationEdict)obj2).DeserializeData(r));
        }

        return obj;
    }

    protected override void DeserializeData(BlobReader reader)
    {
        // The base state first, so the IsActive check below sees the loaded value.
        base.DeserializeData(reader);
        // Loading skips the constructor, so the PropsDb comes from the loaded game and the modifiers
        // are built again. An edict saved while on puts them back on the loaded game's properties.
        reader.SetField(this, "m_propsDb", reader.Resolver.Resolve<PropsDb>());
        // Needs m_propsDb from the SetField line above.
        InitializeModifiers();
        if (IsActive)
        {
            // Puts the +15 truck capacity delta back if the saved edict was active.
            OnActiveChanged(true);
        }
    }
}

/// <summary>
/// While active, applies seven deltas: base health +15, disease mortality -10, food consumption
/// +15, farm water consumption +15, maintenance consumption +30, landfill pollution +15 and water
/// pollution +15. Like the other edicts, it rebuilds and reapplies them on load.
/// </summary>
[GenerateSerializer(false, null, 0)]
public class StrictPreventionEdict : Edict
{
    /// <summary>
    /// Set in the constructor and by name on load; the string in DeserializeData must match this
    /// name.
    /// </summary>
    private readonly PropsDb m_propsDb;

    // 存储所有属性修改器
    private ImmutableArray<KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>>> m_modifiers;

    /// <summary>
    /// The base constructor runs first, so Prototype.Id is available to InitializeModifiers in the
    /// body.
    /// </summary>
    public StrictPreventionEdict(
        EdictProto edictProto,
        UpointsManager upointsManager,
        ICalendar calendar,
        CaptainOfficeManager captainOfficeManager,
        PropsDb propsDb)
        : base(edictProto, upointsManager, calendar, captainOfficeManager)
    {
        // Assigned before InitializeModifiers, which makes seven lookups through it.
        m_propsDb = propsDb;
        InitializeModifiers();
    }

    // 初始化所有属性修改器
    private void InitializeModifiers()
    {
        // Entries are appended in the order health, disease, food, farm water, maintenance,
        // landfill, water pollution, and that order drives both adding and removing.
        var modifiers = new List<KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>>>();

        // 健康 +15%
        var healthProp = m_propsDb.GetProperty<Percent>(PropertyIds.BaseHealthMultiplier);
        // Same label, LockdownHealth, and same property as in LimitMovementEdict; with both edicts
        // on, the property carries +10 and +15 as two modifiers with different owner ids.
        var healthMod = PropertyModifiers.Delta(15.Percent(), Prototype.Id.Value, "LockdownHealth");
        modifiers.Add(new KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>>(healthProp, healthMod));
        
        // 疫病死亡-10% (-10%)
        var diseaseProp = m_propsDb.GetProperty<Percent>(PropertyIds.DiseaseMortalityMultiplier);
        var diseaseMod = PropertyModifiers.Delta(-10.Percent(), Prototype.Id.Value, "DiseaseControlStrict");
        modifiers.Add(new KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>>(diseaseProp, diseaseMod));

        // 食物消耗 +15%
        var foodProp = m_propsDb.GetProperty<Percent>(PropertyIds.FoodConsumptionMultiplier);
        var foodMod = PropertyModifiers.Delta(15.Percent(), Prototype.Id.Value, "FoodConsumption");
        modifiers.Add(new KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>>(foodProp, foodMod));
        
        // 农场耗水 +15%
        var farmWaterProp = m_propsDb.GetProperty<Percent>(PropertyIds.FarmWaterConsumptionMultiplier);
        var farmWaterMod = PropertyModifiers.Delta(15.Percent(), Prototype.Id.Value, "FarmWaterConsumption");
        modifiers.Add(new KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>>(farmWaterProp, farmWaterMod));
        
        // 维护消耗 +30%
        var maintenanceProp = m_propsDb.GetProperty<Percent>(PropertyIds.MaintenanceConsumptionMultiplier);
        // The label LimestoneIndustry is used as it stands; the property changed is
        // MaintenanceConsumptionMultiplier.
        var maintenanceMod = PropertyModifiers.Delta(30.Percent(), Prototype.Id.Value, "LimestoneIndustry");
        modifiers.Add(new KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>>(maintenanceProp, maintenanceMod));

        // Raises LandfillPollutionMultiplier by 15.
        var pollutionLandfillProp = m_propsDb.GetProperty<Percent>(PropertyIds.LandfillPollutionMultiplier);
        var pollutionLandfillMod = PropertyModifiers.Delta(15.Percent(), Prototype.Id.Value, "WasteProduction");
        modifiers.Add(new KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>>(pollutionLandfillProp, pollutionLandfillMod));
        
        // Raises WaterPollutionMultiplier by 15, under the label WastewaterProduction.
        var pollutionWaterProp = m_propsDb.GetProperty<Percent>(PropertyIds.WaterPollutionMultiplier);
        var pollutionWaterMod = PropertyModifiers.Delta(15.Percent(), Prototype.Id.Value, "WastewaterProduction");
        modifiers.Add(new KeyValuePair<IProperty<Percent>, PropertyModifier<Percent>>(pollutionWaterProp, pollutionWaterMod));
        
        // The frozen array holds all seven pairs.
        m_modifiers = ImmutableArray.ToImmutableArray(modifiers);
    }

    // 检查是否可以重新激活（新月）
    protected override bool CanReactivateForNewMonth(out string reasonForNotActive)
    {
        // No monthly condition; always true with an empty reason.
        reasonForNotActive = "";
        return true;
    }

    // 检查是否可以启用
    protected override Edict.EdictEnableCheckResult CanBeEnabledInternal()
    {
        // Never refused by this override.
        return new Edict.EdictEnableCheckResult
        {
            CanBeEnabled = true,
            Explanation = ""
        };
    }

    // 激活状态变更处理
    protected override void OnActiveChanged(bool isActiveNow)
    {
        using (var enumerator = m_modifiers.GetEnumerator())
        {
            if (isActiveNow)
            {
                while (enumerator.MoveNext())
                {
                    var item = enumerator.Current;
                    // Seven AddModifier calls in array order, one per stored object.
                    item.Key.AddModifier(item.Value);
                }

                Log.Info("严防死守法令已启用：居民垃圾废水产出+15%，水源食物消耗+15%，维护消耗+30%（石灰石产业需求加倍）");
            }
            else
            {
                while (enumerator.MoveNext())
                {
                    var item = enumerator.Current;
                    // Seven removals in the same order, mirroring the adds.
                    item.Key.RemoveModifier(item.Value);
                }

                Log.Info("严防死守法令已禁用");
            }
        }
    }

    // 序列化/反序列化
    public static void Serialize(StrictPreventionEdict value, BlobWriter writer)
    {
        // Queued write; only the base state is saved.
        if (writer.TryStartClassSerialization<StrictPreventionEdict>(value))
        {
            writer.EnqueueDataSerialization(value, (obj, w) => ((StrictPreventionEdict)obj).SerializeData(w));
        }
    }

    protected override void SerializeData(BlobWriter writer)
    {
        base.SerializeData(writer);
    }

    public static StrictPreventionEdict Deserialize(BlobReader reader)
    {
        // The instance's data is filled in by the queued callback.
        if (reader.TryStartClassDeserialization<StrictPreventionEdict>(out var obj))
        {
            reader.EnqueueDataDeserialization(obj, (obj2, r) => ((StrictPreventionEdict)obj2).DeserializeData(r));
        }

        return obj;
    }

    protected override void DeserializeData(BlobReader reader)
    {
        // The base state is read before the rebuild and the IsActive check.
        base.DeserializeData(reader);
        // Loading skips the constructor, so the PropsDb comes from the loaded game and the modifiers
        // are built again. An edict saved while on puts them back on the loaded game's properties.
        reader.SetField(this, "m_propsDb", reader.Resolver.Resolve<PropsDb>());
        // Runs after SetField, so all seven lookups use the loaded game's PropsDb.
        InitializeModifiers();
        if (IsActive)
        {
            // Puts all seven deltas back when the saved edict was active.
            OnActiveChanged(true);
        }
    }
}

// 主类
public class BlackDeathEdictsData : IModData
{
    /// <summary>
    /// Builds one category and five edict protos and adds each to the prototypes database; each
    /// proto names its class by typeof, sets its Upoints cost and refers to the shared category
    /// object.
    /// </summary>
    public void RegisterData(ProtoRegistrator registrator)
    {
        // The prototypes database is taken once from the registrator and used for all six Add
        // calls.
        var protosDb = registrator.PrototypesDb;

        // 注册疾控法案分类
        var category = new EdictCategoryProto(
            BlackDeathLIDs.EdictCategories.BlackDeathCategory,
            new Proto.Str(
                Loc.Str("BlackDeathCategory__name", "疾控法案", "疾控法案分类"),
                Loc.Str("BlackDeathCategory__desc", "HSB、SRAS和COVD防控相关法令", "HSB、SRAS和COVD防控相关法令描述")
            )
        );
        // Added before the protos, each of which takes this category object in its constructor.
        protosDb.Add(category);

        // 1️⃣ 限制外出法令
        var limitMovementProto = new EdictProto(
            BlackDeathLIDs.Edicts.LimitMovement,
            new Proto.Str(
                Loc.Str("LimitMovement__name", "限制外出", "限制外出法令"),
                Loc.Str("LimitMovement__desc",
                    "居民将被限制外出，工作场所降低15%的效率，从而获得疾病的控制防止其扩散居民健康 +10%,疾病死亡率 -30%", "限制外出法令描述")
            ),
            category,
            20.Upoints(),
            typeof(LimitMovementEdict),
            new EdictProto.Gfx("Assets/TortaLin/Icons/HSY/Edict01.png"),
            false
        );
        // Costs 20 Upoints; typeof(LimitMovementEdict) ties this proto to the class above, whose
        // constructor also takes a PropsDb.
        protosDb.Add(limitMovementProto);

        // 2️⃣ 齐心协力法令
        var unityEffortProto = new EdictProto(
            BlackDeathLIDs.Edicts.UnityEffort,
            new Proto.Str(
                Loc.Str("UnityEffort__name", "齐心协力", "齐心协力法令"),
                Loc.Str("UnityEffort__desc",
                    "医药相关产能增加，维护 / 医药产能 +30%", "齐心协力法令描述")
            ),
            category,
            30.Upoints(),
            typeof(UnityEffortEdict),
            new EdictProto.Gfx("Assets/TortaLin/Icons/HSY/Edict02.png"),
            false
        );
        // Costs 30 Upoints and is bound to UnityEffortEdict.
        protosDb.Add(unityEffortProto);

        // 3️⃣ 充足供应法令
        var sufficientSupplyProto = new EdictProto(
            BlackDeathLIDs.Edicts.SufficientSupply,
            new Proto.Str(
                Loc.Str("SufficientSupply__name", "充足供应", "充足供应法令"),
                Loc.Str("SufficientSupply__desc",
                    "农场产出的物资能额外增加1凝聚力,农场耗水 +50%", "充足供应法令描述")
            ),
            category,
            15.Upoints(),
            typeof(SufficientSupplyEdict),
            new EdictProto.Gfx("Assets/TortaLin/Icons/HSY/Edict03.png"),
            false
        );
        // Costs 15 Upoints, the lowest of the five, and is bound to SufficientSupplyEdict.
        protosDb.Add(sufficientSupplyProto);

        // 4️⃣ 统一调配法令
        var unifiedAllocationProto = new EdictProto(
            BlackDeathLIDs.Edicts.UnifiedAllocation,
            new Proto.Str(
                Loc.Str("UnifiedAllocation__name", "统一调配", "统一调配法令"),
                Loc.Str("UnifiedAllocation__desc",
                    "货车运力增强，可额外超载15%，优先医药相关需求供给", "统一调配法令描述")
            ),
            category,
            25.Upoints(),
            typeof(UnifiedAllocationEdict),
            new EdictProto.Gfx("Assets/TortaLin/Icons/HSY/Edict04.png"),
            false
        );
        // Costs 25 Upoints and is bound to UnifiedAllocationEdict.
        protosDb.Add(unifiedAllocationProto);

        // 5️⃣ 严防死守法令
        var strictPreventionProto = new EdictProto(
            BlackDeathLIDs.Edicts.StrictPrevention,
            new Proto.Str(
                Loc.Str("StrictPrevention__name", "严防死守", "严防死守法令"),
                Loc.Str("StrictPrevention__desc",
                    "居民垃圾废水产出增加15%，水源食物消耗增加15%，需要供给石灰石限制传染,维护消耗 +30%（石灰石需求加倍）,居民健康+15%死亡率降低10%", "严防死守法令描述")
            ),
            category,
            35.Upoints(),
            typeof(StrictPreventionEdict),
            new EdictProto.Gfx("Assets/TortaLin/Icons/HSY/Edict05.png"),
            false
        );
        // Costs 35 Upoints, the highest of the five, and is bound to StrictPreventionEdict.
        protosDb.Add(strictPreventionProto);
        // Reached only after all six Add calls have run.
        Log.Info("HSBMOD法令注册成功");
    }
}
}
