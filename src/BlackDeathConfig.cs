/*
 * Saves and loads a config object whose only stored value is one int version number. It is written
 * from the static CURRENT_SAVE_VERSION and read back into LoadedSaveVersion. Serialize and
 * Deserialize only open the class record and queue a data step, and SerializeData and
 * DeserializeData move the int.
 */
using Mafi;
using Mafi.Core;
using Mafi.Core.Buildings;
using Mafi.Core.Entities;
using Mafi.Core.Game;
using Mafi.Core.Population;
using Mafi.Serialization;

namespace BlackDeathMod
{
  [GlobalDependency(RegistrationMode.AsEverything, false, false)]
  [GenerateSerializer(false, null, 0)]
  public sealed class BlackDeathConfig : IConfig
  {
    public static void Serialize(BlackDeathConfig value, BlobWriter writer)
    {
      if (!writer.TryStartClassSerialization<BlackDeathConfig>(value))
        return;
      writer.EnqueueDataSerialization(value, SerializeData);
    }

    private static void SerializeData(object obj, BlobWriter writer)
    {
      // Writes the static value, not LoadedSaveVersion, so a config loaded with 0 and saved again
      // records 1.
      writer.WriteInt(CURRENT_SAVE_VERSION);
    }

    public static BlackDeathConfig Deserialize(BlobReader reader)
    {
      BlackDeathConfig r;
      if (reader.TryStartClassDeserialization<BlackDeathConfig>(out r))
        reader.EnqueueDataDeserialization(r, DeserializeData);
      return r;
    }

    private static void DeserializeData(object obj, BlobReader reader)
    {
      ((BlackDeathConfig) obj).LoadedSaveVersion = reader.ReadInt();
    }

    public int LoadedSaveVersion { get; set; }

    public static int CURRENT_SAVE_VERSION = 1;
  }
}
