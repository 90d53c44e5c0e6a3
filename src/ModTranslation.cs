/*
 * Loads a flat JSON map from English strings to translated strings out of a translations folder
 * beside the mod, and serves lookups from it. Initialize reads the file once, fills s_translations
 * and registers each pair with LocalizationManager. If Initialize was never called, Get runs it
 * lazily using the executing assembly's folder. Every other public method goes through Get, which
 * returns a translation only while the current culture id starts with "zh" and otherwise returns
 * the input unchanged.
 */
using System;
using System.IO;
using System.Reflection;
using Mafi;
using Mafi.Localization;

namespace BlackDeathMod;

/// <summary>
/// 中文翻译系统 - 基于 Mafi LocalizationManager API
/// 动态从 mod 目录加载 translations/[lang].json 翻译文件
/// </summary>
internal static class ModTranslation
{
    /// <summary>
    /// Keyed by the English source text; holds the pairs from the last loaded file.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<string, string> s_translations = new();
    private static bool s_initialized;

    /// <summary>
    /// 初始化翻译系统 - 从 mod 目录加载当前语言的 JSON 翻译文件
    /// 目录结构: [mod目录]/translations/[lang].json
    /// </summary>
    public static void Initialize(string modRootPath)
    {
        if (s_initialized) return;
        // Set before the try, so a failed load is not retried on later calls.
        s_initialized = true;

        try
        {
            string langId = LocalizationManager.CurrentLangInfo.CultureInfoId;
            // Takes the two-letter prefix, e.g. "zh-CN" gives "zh" and so zh.json; an id shorter
            // than two characters uses "en".
            string shortLang = langId.Length >= 2 ? langId[..2] : "en";

            string translationsDir = Path.Combine(modRootPath, "translations");
            string jsonFile = Path.Combine(translationsDir, $"{shortLang}.json");

            if (!File.Exists(jsonFile))
            {
                // 回退到英文
                jsonFile = Path.Combine(translationsDir, "en.json");
            }

            if (File.Exists(jsonFile))
            {
                s_translations.Clear();
                var loaded = ParseJson(File.ReadAllText(jsonFile));
                // The same parsed pairs are also registered with LocalizationManager below.
                s_translations.AddRange(loaded);

                // 通过 LocalizationManager 注册翻译（CreateAlreadyLocalizedStr）
                foreach (var kvp in loaded)
                {
                    LocalizationManager.CreateAlreadyLocalizedStr(kvp.Key, kvp.Value);
                }
            }
            else
            {
                Log.Warning($"[BlackDeathMod] Translation file not found: {jsonFile}");
            }
        }
        catch (Exception ex)
        {
            Log.Warning($"[BlackDeathMod] Failed to load translations: {ex.Message}");
        }
    }

    /// <summary>获取翻译后的字符串（运行时切换语言用）</summary>
    public static string Get(string englishText)
    {
        if (!s_initialized)
        {
            // On the lazy path, the mod root is taken as the folder holding this assembly.
            string modDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            Initialize(modDir);
        }

        string lang = LocalizationManager.CurrentLangInfo.CultureInfoId;
        // Languages other than Chinese always get the English text back, whichever file was
        // loaded.
        if (lang.StartsWith("zh"))
        {
            // A key missing from the file falls back to the English text.
            if (s_translations.TryGetValue(englishText, out string? translated))
                return translated;
            return englishText;
        }

        return englishText;
    }

    /// <summary>获取格式化的翻译字符串</summary>
    public static string GetFmt(string template, params object[] args)
    {
        string translated = Get(template);
        // If the translated template has bad placeholders, string.Format throws and the English
        // template is formatted instead; that second call can still throw.
        try { return string.Format(translated, args); }
        catch { return string.Format(template, args); }
    }

    /// <summary>LocStrFormatted - Mafi 框架实际类型</summary>
    public static LocStrFormatted Loc(string text) => new(Get(text));

    /// <summary>LocStr - 从当前翻译创建本地化字符串</summary>
    public static LocStr GetLocStr(string text)
    {
        string translated = Get(text);
        return LocalizationManager.GetLocalizedString0Arg(text, translated, "BlackDeathMod translation", false, true);
    }

    /// <summary>LocStr - 从当前翻译创建本地化字符串（简写形式）</summary>
    public static string LocStr(string text) => Get(text);

    /// <summary>LocStrFormatted - 格式化本地化字符串（Mafi 框架实际类型）</summary>
    public static LocStrFormatted LocFmt(string template, params object[] args)
        => new(GetFmt(template, args));

    /// <summary>通过key获取翻译（配置界面用）</summary>
    public static string Tr(string key) => Get(key);

    /// <summary>简易JSON解析 - 提取扁平 "key": "value" 对</summary>
    private static System.Collections.Generic.Dictionary<string, string> ParseJson(string json)
    {
        var result = new System.Collections.Generic.Dictionary<string, string>();
        // The pattern pairs any quoted string that is followed by a colon and another quoted
        // string, at any nesting depth; numbers, booleans and arrays are skipped. For example,
        // {"Hi": "你好"} yields Hi mapped to 你好.
        foreach (System.Text.RegularExpressions.Match match in
            System.Text.RegularExpressions.Regex.Matches(json, @"""((?:[^""\\]|\\.)*)""\s*:\s*""((?:[^""\\]|\\.)*)"""))
        {
            string key = Unescape(match.Groups[1].Value);
            string value = Unescape(match.Groups[2].Value);
            // If a key appears more than once, the last value wins.
            result[key] = value;
        }
        return result;
    }

    /// <summary>
    /// Handles only \", \\, \n and \t; other escapes stay as written. Each escape is read once, left
    /// to right, so "\\n" in the file stays a backslash and an n.
    /// </summary>
    private static string Unescape(string s)
        => System.Text.RegularExpressions.Regex.Replace(s, @"\\([""\\nt])",
            m => m.Groups[1].Value == "n" ? "\n" : m.Groups[1].Value == "t" ? "\t" : m.Groups[1].Value);

    private static void AddRange(this System.Collections.Generic.Dictionary<string, string> dict,
        System.Collections.Generic.Dictionary<string, string> other)
    {
        // Overwrites existing keys instead of throwing on duplicates as Dictionary.Add would.
        foreach (var kvp in other) dict[kvp.Key] = kvp.Value;
    }
}
