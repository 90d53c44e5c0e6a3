/*
 * Registers three disease prototypes with the game's prototype database and publishes their ids
 * through static properties. All three are BlackDeathDiseaseProto, so all use the same trigger.
 * Each block builds an id and three localized strings keyed off that id, then builds the proto,
 * adds it and logs.
 */
using Mafi;
using Mafi.Core;
using Mafi.Core.Buildings;
using Mafi.Core.Mods;
using Mafi.Core.Prototypes;
using Mafi.Core.Population;
using Mafi.Localization;

namespace BlackDeathMod
{
  public class BlackDeathDiseaseData : IModData
  {
    /// <summary>
    /// Assigned only inside RegisterData, so these three ids are unset until registration has run.
    /// </summary>
    public static Proto.ID BlackDeathId { get; private set; }
    public static Proto.ID SARSId { get; private set; }
    public static Proto.ID COVID19Id { get; private set; }

    public void RegisterData(ProtoRegistrator registrator)
    {
      ProtosDb protosDb = registrator.PrototypesDb;

      // 黑死病
      Proto.ID blackDeathId = new Proto.ID("BlackDeathDisease");
      // Keys are the id plus a suffix, so this one is "BlackDeathDisease__name"; the __desc and
      // __reason keys follow the same pattern.
      LocStr blackDeathName = Loc.Str(blackDeathId.Value + "__name", "HSB", "高致命的瘟疫");
      LocStr blackDeathDesc = Loc.Str(blackDeathId.Value + "__desc", "HSB在城市中迅速传播，只有药物和医院才能控制它！", "在卫生条件差的环境中传播");
      LocStr blackDeathReason = Loc.Str(blackDeathId.Value + "__reason", "HSB爆发", "卫生条件太差");
      
      // The arguments after the reason map to the proto constructor's healthPenalty 15%,
      // monthlyMortalityRate 0.8%, durationInMonths 4 and minDistanceTraveled 20.
      BlackDeathDiseaseProto blackDeathProto = new BlackDeathDiseaseProto(blackDeathId, 
        new Proto.Str(blackDeathName, blackDeathDesc), 
        blackDeathReason, 
        15.Percent(), 
        0.8.Percent(), 
        4, 
        20);
      
      BlackDeathId = blackDeathId;
      protosDb.Add<BlackDeathDiseaseProto>(blackDeathProto);
      Log.Info("HSB注册成功: " + blackDeathId.ToString());

      // SARS - 严重急性呼吸综合征
      Proto.ID sarsId = new Proto.ID("SARS");
      LocStr sarsName = Loc.Str(sarsId.Value + "__name", "SRAS", "严重急性呼吸综合征");
      LocStr sarsDesc = Loc.Str(sarsId.Value + "__desc", "SRAS疫情爆发，需要呼吸机来治疗重症患者！", "通过飞沫传播的高传染性疾病");
      LocStr sarsReason = Loc.Str(sarsId.Value + "__reason", "SRAS爆发", "呼吸道传染");
      
      // Same layout with lower values: 12% health penalty, 0.6% monthly mortality, 3 months and
      // distance 15.
      BlackDeathDiseaseProto sarsProto = new BlackDeathDiseaseProto(sarsId, 
        new Proto.Str(sarsName, sarsDesc), 
        sarsReason, 
        12.Percent(), 
        0.6.Percent(), 
        3, 
        15);
      
      SARSId = sarsId;
      protosDb.Add<BlackDeathDiseaseProto>(sarsProto);
      Log.Info("SRAS注册成功: " + sarsId.ToString());

      // COVID-19 - 新型冠状病毒（最温和）
      Proto.ID covid19Id = new Proto.ID("COVID19");
      LocStr covid19Name = Loc.Str(covid19Id.Value + "__name", "COVD病毒", "新型冠状病毒感染");
      LocStr covid19Desc = Loc.Str(covid19Id.Value + "__desc", "COVD疫情爆发，需要口罩和疫苗来预防和治疗！", "高传染性的呼吸道疾病");
      LocStr covid19Reason = Loc.Str(covid19Id.Value + "__reason", "COVD爆发", "全球大流行");
      
      // The lowest penalty, mortality and duration of the three (10%, 0.4%, 2 months), but the
      // largest minDistanceTraveled, 25.
      BlackDeathDiseaseProto covid19Proto = new BlackDeathDiseaseProto(covid19Id, 
        new Proto.Str(covid19Name, covid19Desc), 
        covid19Reason, 
        10.Percent(), 
        0.4.Percent(), 
        2, 
        25);
      
      COVID19Id = covid19Id;
      protosDb.Add<BlackDeathDiseaseProto>(covid19Proto);
      Log.Info("COVD注册成功: " + covid19Id.ToString());
    }
  }
}
