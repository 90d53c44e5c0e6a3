// Stand-in for the game's API (namespace Mafi.Localization): only the members that the mod calls.
namespace Mafi.Localization
{
    /// <summary>A text with its id; the stand-in keeps the English text as the translation.</summary>
    public readonly struct LocStr
    {
        public readonly string Id;
        public readonly string TranslatedString;

        public LocStr(string id, string translatedString)
        {
            Id = id;
            TranslatedString = translatedString;
        }

        public override string ToString() => TranslatedString;
    }

    public static class Loc
    {
        public static LocStr Str(string id, string enUs, string comment) => new LocStr(id, enUs);
    }

    public readonly struct LocStrFormatted
    {
        public readonly string Value;

        public LocStrFormatted(string value)
        {
            Value = value;
        }
    }

    public sealed class LangInfo
    {
        public string CultureInfoId { get; }

        public LangInfo(string cultureInfoId)
        {
            CultureInfoId = cultureInfoId;
        }
    }

    /// <summary>The game's language; the stand-in runs in English.</summary>
    public static class LocalizationManager
    {
        public static LangInfo CurrentLangInfo { get; } = new LangInfo("en-US");

        public static LocStr CreateAlreadyLocalizedStr(string id, string text) => new LocStr(id, text);

        public static LocStr GetLocalizedString0Arg(string id, string text, string comment, bool firstFlag, bool secondFlag)
            => new LocStr(id, text);
    }
}
