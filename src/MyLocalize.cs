/*
 * Loads a CSV of localized strings from Resources into a static table and looks strings up by key
 * for the language index reported by Global. LoadDictionary must run before Get, Format or Exists
 * can find anything. In each row the first cell is the key and the remaining cells are
 * per-language values in header order. Lookups fall back to returning the key itself, and LoadText
 * loads whole per-language text assets.
 */
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class MyLocalize
{
    private const string cLocalizeFile = "Localization/Localization";
    public static string platformSuffix
    {
        get
        {
            return string.Empty;
        } 
    }

    public static bool localizationHasBeenSet = false;
    public static eLanguage language { get; set; }

    private static string[] mLanguages = null;
    private static Dictionary<string, string[]> mDictionary = new Dictionary<string, string[]>();

    /// <summary>
    /// Any other value falls back to JpJa.
    /// </summary>
    public static string GetLangStr(eLanguage lang)
    {
        switch (lang)
        {
            case eLanguage.JpJa:
                return "JpJa";
            case eLanguage.UsEn:
                return "UsEn";
            case eLanguage.CnZh:
                return "CnZh";
            default:
                return "JpJa";
        }
    }

    public static bool LoadDictionary()
    {
        byte[] bytes = null;
        // When localizationHasBeenSet is true nothing is loaded, bytes stays null and LoadCSV
        // reports failure.
        if (!localizationHasBeenSet)
        {
            var localizeText = Resources.Load<TextAsset>(cLocalizeFile);

            if (localizeText != null) 
            {
                bytes = localizeText.bytes;
            } 
        }

        if (LoadCSV(bytes))
        {
            return true;
        }

        return false;
    }

    private static bool LoadCSV(TextAsset asset)
    {
        return LoadCSV(asset.bytes, asset);
    }

    private static bool LoadCSV(byte[] bytes)
    {
        return LoadCSV(bytes, null);
    }

    private static bool LoadCSV(byte[] bytes, TextAsset asset)
    {
        if (bytes == null)
        {
            Debug.LogError("no data in localize csv.");
            return false;
        }

        ByteReader reader = new ByteReader(bytes);
        var values = reader.ReadCSV();

        // The header row needs the key column plus at least one language column.
        if (values.size < 2)
        {
            Debug.LogError("fee columns in localize csv.");
            return false;
        }

        values[0] = "KEY";
        if (!string.Equals(values[0], "KEY"))
        {
            Debug.LogError("Invalid localization CSV file. The first value is expected to be 'KEY', followed by language columns.\nInstead found '" + values[0] + "'", asset);
            return false;
        }

        // The header cells after the first become the language names.
        mLanguages = new string[values.size - 1];

        for (int i = 0; i < mLanguages.Length; ++i)
        {
            mLanguages[i] = values[i + 1];
        }

        // The header row is still in values on the first pass, so it is also stored, under the key
        // KEY.
        mDictionary.Clear();

        while (values != null)
        {
            AddCSV(values);
            // ReadCSV returning null after the last row ends the loop.
            values = reader.ReadCSV();
        }

        return true;
    }

    private static void AddCSV(BetterList<string> values)
    {
        // Rows with a key but no values are skipped.
        if (values.size < 2)
        {
            return;
        }

        string[] temp = new string[values.size - 1];

        for (int index = 1; index < values.size; ++index)
        {
            temp[index - 1] = values[index];
        }

        try
        {
            // A duplicate key makes Add throw; the error is logged and the first row's values are
            // kept.
            mDictionary.Add(values[0], temp);
        }
        catch (System.Exception ex)
        {
            Debug.LogError("Unable to add '" + values[0] + "' to the Localization dictionary.\n" + ex.Message);
        }
    }

    private static bool TryFindKeyValue(string key, out string value)
    {
        var langIdx = Global.gi().GetLangIdx();
        string[] values;
        if (mDictionary.TryGetValue(key, out values))
        {
            // A short row or an empty cell still returns true, with the key as the value, so Get
            // does not try its fallback key.
            if (langIdx >= values.Length)
            {
                Debug.LogWarningFormat("[localize key:{0}] values[{1}] not contains value for [{3}(idx:{2})].", key, values.Length, langIdx, Global.gi().GetLanguageStr());
                value = key;
                return true;
            }

            var v = values[langIdx];

            if (v == string.Empty)
            {
                Debug.LogWarningFormat("key:{0} is not localized yet for lang[{1}].", key, Global.gi().GetLanguageStr());
                value = key;
                return true;
            }

            value = values[langIdx];
            return true;
        }

        value = key;
        return false;
    }

    public static string Get(string key)
    {
        var langIdx = Global.gi().GetLangIdx();
        if (langIdx == -1)
        {
            Debug.LogWarningFormat("Language Idx:[{0}] is invalid.", langIdx);
            return key;
        }

        // The platform-specific key is tried before the plain one, and with an empty
        // platformSuffix both lookups use the same key. Example: the row greet,A,B with language
        // index 1 gives B, because the key column is not stored in the array.
        string newKey = key + platformSuffix;
        string value;

        if (TryFindKeyValue(newKey, out value))
        {
            return value;
        }


        if (TryFindKeyValue(key, out value))
        {
            return value;
        }

        return key;
    }

    public static string Format(string key, params object[] parameters)
    {
        // string.Format throws FormatException when the localized text refers to more parameters
        // than were given.
        return string.Format(Get(key), parameters);
    }

    public static bool Exists(string key)
    {
        // Checks only for the key, not whether the current language has a value.
        return mDictionary.ContainsKey(key);
    }

    public static void AssertExists(string key, Object context)
    {
    }

    public static bool IsDefaultLanguage()
    {
        var langIdx = Global.gi().GetLangIdx();
        // Index 0 is the first language column of the CSV header.
        return langIdx == 0;
    }

    public static string LoadText(string text_path)
    {
        var text_res_path = string.Format("Localization/Text/{0}/{1}", Global.gi().GetLanguageStr(), text_path);
        // Resources.Load takes paths without file extensions, so the extension is stripped first.
        text_res_path = SoldanexStr.UnExtension(text_res_path);
        var textAsset = Resources.Load<TextAsset>(text_res_path);

        if (textAsset == null)
        {
           Debug.LogWarningFormat("Text[{0}] is not found for lang[{1}]", text_path, Global.gi().GetLanguageStr());
            // A missing asset returns the requested path itself.
            return text_path;
        }

        return textAsset.text;
    }
}
