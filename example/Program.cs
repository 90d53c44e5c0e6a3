// Does the game's part: loads the mod as the game does, then runs each of its jobs for one month of a
// colony given as name=value arguments.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BlackDeathMod;
using Mafi;
using Mafi.Core;
using Mafi.Core.Buildings.Offices;
using Mafi.Core.Buildings.Settlements;
using Mafi.Core.Factory.Machines;
using Mafi.Core.Mods;
using Mafi.Core.Population;
using Mafi.Core.Population.Edicts;
using Mafi.Core.Products;
using Mafi.Core.PropertiesDb;
using Mafi.Core.Prototypes;
using Mafi.Core.Simulation;
using Mafi.Serialization;

// Defaults: a colony where nothing breaks out.
var settings = new Dictionary<string, string>
{
    ["year"] = "10", ["months"] = "24", ["population"] = "1000", ["landfill"] = "100", ["limit"] = "1000",
    ["food"] = "100", ["water"] = "100", ["health"] = "100", ["edicts"] = "",
};
// Each argument replaces one default. For example, food=40 sets settings["food"] to "40". A name
// given twice keeps its last value.
foreach (string arg in args)
{
    int equals = arg.IndexOf('=');
    // IndexOf finds the first '=', so a value may itself contain '='. An argument with no '=', or
    // with a name that is not a default's key (for example "=5", whose name is empty), is
    // rejected.
    if (equals < 0 || !settings.ContainsKey(arg[..equals]))
    {
        Console.Error.WriteLine($"Unknown argument '{arg}': give name=value, with a name of {string.Join(", ", settings.Keys)}.");
        // Exit code 2 marks a bad argument. Nothing has run yet.
        return 2;
    }
    // Values are not checked here. A non-number fails only when Setting parses it, as a
    // FormatException from int.Parse. The "edicts" value is never parsed as a number.
    settings[arg[..equals]] = arg[(equals + 1)..];
}
// Parses on every read, so each use sees the value as given on the command line.
int Setting(string name) => int.Parse(settings[name]);

// The mod gets the same calls in the same order as IMod lists them. Each step can rely on the
// prototypes and resolver that the earlier steps set up.
var mod = new BlackDeathMod.BlackDeathMod(new ModManifest());
var registrator = new ProtoRegistrator();
mod.RegisterPrototypes(registrator);
ProtosDb db = registrator.PrototypesDb;
// The builder is thrown away after the call. A false flag means a new game, not a loaded one.
mod.RegisterDependencies(new DependencyResolverBuilder(), db, false);
var resolver = new DependencyResolver();
mod.EarlyInit(resolver);
mod.Initialize(resolver, false);

Console.WriteLine("Diseases:");
foreach (DiseaseProto disease in db.All<DiseaseProto>())
    Console.WriteLine($"  {disease.Id} '{disease.Strings.Name}': health penalty {disease.HealthPenalty}, mortality {disease.MonthlyMortalityRate} a month, "
        + $"{disease.DurationInMonths} months, min distance {disease.MinDistanceTraveled}, trigger {disease.CustomTrigger}");
Console.WriteLine("Products:");
// Only countable products that carry a MedicalSuppliesParam print a line. A product with several
// such params prints one line for each.
foreach (CountableProductProto product in db.All<CountableProductProto>())
    foreach (MedicalSuppliesParam supplies in product.Params.OfType<MedicalSuppliesParam>())
        Console.WriteLine($"  {product.Id} '{product.Strings.Name}': {supplies.QualityPoints} points, {supplies.InfectionReduction} infection reduction, {supplies.DiseaseChance} disease chance");
foreach (MachineProto machine in db.All<MachineProto>())
{
    Console.WriteLine($"Factory {machine.Id} '{machine.Strings.Name}': {machine.ElectricityConsumed}, {machine.Costs.Workers} workers, {machine.Layout.Count} layout rows");
    foreach (var recipe in machine.Recipes)
        Console.WriteLine($"  {recipe.Id}: {string.Join(" + ", recipe.Inputs.Select(i => $"{i.Quantity} {i.Product.Id}"))} -> "
            + $"{string.Join(" + ", recipe.Outputs.Select(o => $"{o.Quantity} {o.Product.Id}"))} in {recipe.Duration}");
}
foreach (EdictCategoryProto category in db.All<EdictCategoryProto>())
{
    Console.WriteLine($"Edict category {category.Id} '{category.Strings.Name}':");
    // Lists each edict under the category it matches. An edict whose category is not in the
    // database is not printed.
    foreach (EdictProto edict in db.All<EdictProto>().Where(e => e.Category == category))
        Console.WriteLine($"  {edict.Id} '{edict.Strings.Name}': {edict.MonthlyUpointsCost} Upoints a month, class {edict.EdictType.Name}");
}

// One month of the colony: the game asks each disease's trigger whether it breaks out.
var calendar = new Calendar { CurrentDate = new GameDate(Setting("year")) };
var settlements = new SettlementsManager();
// Looks up the need's proto with GetOrThrow, so an unknown id throws. The setting becomes how well
// that need was met last month, so food=40 gives 40%.
PopNeed Need(Proto.ID id, string setting) => new PopNeed(db.GetOrThrow<PopNeedProto>(id)) { PercentSatisfiedLastMonth = Setting(setting).Percent() };
settlements.Add(new Settlement(new Quantity(Setting("landfill")), new Quantity(Setting("limit")),
    new[] { Need(IdsCore.PopNeeds.Food, "food"), Need(IdsCore.PopNeeds.WaterNeed, "water"), Need(IdsCore.PopNeeds.HealthCareNeed, "health") }));
var triggers = new List<IDiseaseTrigger>();
Console.WriteLine($"Month: {string.Join(", ", settings.Where(s => s.Key != "edicts").Select(s => s.Key + "=" + s.Value))}");
// Only diseases with a custom trigger are asked. A trigger type needs a public constructor taking
// (disease, settlements, calendar), or CreateInstance throws.
foreach (DiseaseProto disease in db.All<DiseaseProto>().Where(d => d.CustomTrigger.HasValue))
{
    var trigger = (IDiseaseTrigger)Activator.CreateInstance(disease.CustomTrigger.Value, disease, settlements, calendar);
    // Kept so that the same triggers can be saved and loaded below.
    triggers.Add(trigger);
    // Every trigger gets the same months-since-last-disease and population. It "breaks out" when
    // the returned Option has a value.
    Console.WriteLine($"  {disease.Id}: {(trigger.TryToTrigger(Setting("months"), Setting("population")).HasValue ? "breaks out" : "no outbreak")}");
}

// The named edicts are switched on for the month, as the game does when the player enacts them.
var propsDb = new PropsDb();
var edicts = new List<Edict>();
// Splits on commas and drops empty entries, so an empty value enables nothing and "a,,b" names two
// edicts. An id named twice creates two edicts.
foreach (string id in settings["edicts"].Split(',', StringSplitOptions.RemoveEmptyEntries))
{
    EdictProto proto = db.All<EdictProto>().FirstOrDefault(e => e.Id.Value == id);
    if (proto == null)
    {
        Console.WriteLine($"Edict {id}: no such edict");
        continue;
    }
    // Each edict gets its own UpointsManager and CaptainOfficeManager, but all of them share the
    // calendar and propsDb. That shared propsDb is why their changes appear together below.
    var edict = (Edict)Activator.CreateInstance(proto.EdictType, proto, new UpointsManager(), calendar, new CaptainOfficeManager(), propsDb);
    // Only edicts that switch on are kept, and so only they are saved.
    if (edict.TryActivate(out string explanation))
        edicts.Add(edict);
    else
        Console.WriteLine($"Edict {id}: can't be enabled: {explanation}");
}
// An edict that fails its new-month check switches itself off. It stays in the list and is still
// saved, as off.
foreach (Edict edict in edicts)
    if (!edict.OnNewMonth(out string reason))
        Console.WriteLine($"Edict {edict.Prototype.Id}: off at the new month: {reason}");
// Reads every public static field of PropertyIds by reflection. Each field must be a
// PropertyId<Percent>, or the cast throws.
var properties = typeof(IdsCore.PropertyIds).GetFields().Select(f => (PropertyId<Percent>)f.GetValue(null)).ToList();
// Computed once, after the month, from the edicts' propsDb. The loaded database is later printed
// for these same properties, so the two outputs can be compared line by line.
List<PropertyId<Percent>> changed = properties.Where(p => propsDb.GetProperty(p).Value != 100.Percent()).ToList();
void PrintProperties(string title, PropsDb props)
{
    Console.WriteLine(title);
    foreach (PropertyId<Percent> property in changed)
        Console.WriteLine($"  {property}: {props.GetProperty(property).Value}");
}
if (edicts.Count > 0)
    PrintProperties("Properties with the edicts on:", propsDb);

// The game saves the month and loads it back into a new game, whose properties start at 100%.
var stream = new MemoryStream();
var writer = new BlobWriter(stream);
// The write order here (config, then triggers, then edicts) must match the read order below.
BlackDeathConfig.Serialize(new BlackDeathConfig(), writer);
triggers.ForEach(writer.WriteGeneric);
edicts.ForEach(writer.WriteGeneric);
writer.FinishSerialization();
// Rewinds the stream so that reading starts at the first written value.
stream.Position = 0;
var loadedPropsDb = new PropsDb();
// The reader resolves protos through db. Its resolver is built around loadedPropsDb, the database
// that the loaded prints read.
var reader = new BlobReader(stream, db, new DependencyResolver(loadedPropsDb));
BlackDeathConfig config = BlackDeathConfig.Deserialize(reader);
// Reads as many values as were written, one for each saved trigger. ToList makes all trigger reads
// finish before the edict reads start.
List<IDiseaseTrigger> loadedTriggers = triggers.Select(_ => reader.ReadGenericAs<IDiseaseTrigger>()).ToList();
List<Edict> loadedEdicts = edicts.Select(_ => reader.ReadGenericAs<Edict>()).ToList();
reader.FinishDeserialization();
Console.WriteLine($"Saved and loaded: config save version {config.LoadedSaveVersion}");
foreach (IDiseaseTrigger trigger in loadedTriggers)
    Console.WriteLine($"  trigger: {trigger.TryToTrigger(Setting("months"), Setting("population"))}");
foreach (Edict edict in loadedEdicts)
    Console.WriteLine($"  edict {edict.Prototype.Id}: {(edict.IsActive ? "on" : "off")}");

if (edicts.Count > 0)
{
    PrintProperties("Loaded properties with the edicts on:", loadedPropsDb);
    // Deactivate does nothing for an edict that is already off. The second print shows what
    // switching the loaded edicts off leaves in loadedPropsDb.
    loadedEdicts.ForEach(e => e.Deactivate());
    PrintProperties("Loaded properties with the edicts off:", loadedPropsDb);
}
mod.Dispose();
return 0;
