/*
 * Holds the current language as a flag, keeps two string tables read from text assets under
 * Resources, and builds sprite paths from the flag. SetLanguage must run before GetLanguage, and
 * SetLanguage with loadSubtitle true before GetSubtitle, because the dictionaries are created only
 * there.
 */
using System.Collections.Generic;
using UnityEngine;

public static class LanguageLocalization
{
    public static bool IsChinese;

    private const string Chinese = "LanguageLocalization/Chinese";
    private const string English = "LanguageLocalization/English";
    private const string Subtitle = "LanguageLocalization/Subtitle";
    private const string CNSprite = "LanguageLocalization/Sprites/CNSprite";
    private const string ENGSprite = "LanguageLocalization/Sprites/ENGSprite";

    private static Dictionary<string, string> _languageDict;
    private static Dictionary<string, string> _subtitleDict;

    public static string GetLanguage(string key)
    {
        string value;
        // A missing key leaves value null, so callers get null rather than an exception.
        _languageDict.TryGetValue(key, out value);
        return value;
    }

    public static string GetSubtitle(string key)
    {
        string value;
        _subtitleDict.TryGetValue(key, out value);
        return value;
    }

    public static Sprite GetSprite(string name)
    {
        string path;
        if (IsChinese)
        {
            path = CNSprite;
        }
        else
        {
            path = ENGSprite;
        }

        return Resources.Load<Sprite>(path + "/" + name);
    }

    public static Sprite GetImg(string name)
    {
        string path;
        if (IsChinese)
        {
            path = CNSprite;
        }
        else
        {
            path = ENGSprite;
        }

        // Images come from a UI subfolder: the name "Start" in Chinese loads
        // "LanguageLocalization/Sprites/CNSprite/UI/Start".
        return Resources.Load<Sprite>(path + "/UI/" + name);
    }

    public static void SetLanguage(string lang, bool loadSubtitle = false)
    {
        // Any value other than the exact string "Chinese" selects the English table and clears
        // IsChinese.
        string file = lang == "Chinese" ? Chinese : English;

        IsChinese = lang == "Chinese" ? true : false;

        // A fresh dictionary replaces the old one, so switching language drops every earlier
        // entry.
        _languageDict = new Dictionary<string, string>();

        string[] lines = Resources.Load<TextAsset>(file).text.Split('\n');

        for (int i = 0; i < lines.Length; i++)
        {
            if (string.IsNullOrEmpty(lines[i]))
            {
                continue;
            }

            // Each non-empty line is key=value, so "title=Play" gives key "title" and value
            // "Play". A key may appear only once, since Dictionary.Add throws on a repeat, and
            // every line needs an '=' for element 1 to exist.
            string[] keyValue = lines[i].Split('=');
            _languageDict.Add(keyValue[0], keyValue[1]);
        }

        if (loadSubtitle)
        {
            LoadSubtitle();
        }
    }

    private static void LoadSubtitle()
    {
        _subtitleDict = new Dictionary<string, string>();

        string[] lines = Resources.Load<TextAsset>(Subtitle).text.Split('\n');

        for (int i = 0; i < lines.Length; i++)
        {
            if (string.IsNullOrEmpty(lines[i]))
            {
                continue;
            }

            string[] keyValue = lines[i].Split('=');
            _subtitleDict.Add(keyValue[0], keyValue[1]);
        }
    }
}
