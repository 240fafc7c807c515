// Stand-in for the NGUI UI kit's Localization: it reads the game's "Localization" CSV text asset
// on first use and looks texts up by key in the current language. It keeps state and renders nothing.
//
// The first row names the columns: KEY, then one language per column (KEY,English,...). Every other
// row is key,text,... A quoted field may hold commas and line breaks, and "" inside it is a literal
// quote. Blank lines are skipped and \r\n, \n or \r end a row.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    const string DefaultLanguage = "English";

    static bool loaded;
    static string[] languages = new string[0];
    static readonly Dictionary<string, string[]> texts = new Dictionary<string, string[]>();
    static string current = DefaultLanguage;
    static int column = -1;

    /// <summary>"English" by default. A language the file has no column for gives "English".</summary>
    public static string language
    {
        get
        {
            Load();
            return current;
        }
        set
        {
            Load();
            int index = Array.IndexOf(languages, value);
            if (index < 0)
            {
                value = DefaultLanguage;
                index = Array.IndexOf(languages, value);
            }
            current = value;
            column = index;
        }
    }

    /// <summary>The key's text in the current language, or the key itself when it has none.</summary>
    public static string Get(string key)
    {
        string text;
        return TryGet(key, out text) ? text : key;
    }

    /// <summary>Whether the key has a text in the current language.</summary>
    public static bool Exists(string key)
    {
        string text;
        return TryGet(key, out text);
    }

    static bool TryGet(string key, out string text)
    {
        Load();
        string[] row;
        text = null;
        if (key == null || column < 0 || !texts.TryGetValue(key, out row) || column >= row.Length || row[column].Length == 0) return false;
        text = row[column];
        return true;
    }

    // Reads the asset once; without it there are no languages and every key stands for itself.
    static void Load()
    {
        if (loaded) return;
        loaded = true;
        TextAsset asset = Resources.Load<TextAsset>("Localization");
        if (asset == null || asset.text == null)
        {
            Debug.LogWarning("Localization: no Localization text asset, so keys are shown as they are");
            return;
        }
        List<List<string>> rows = ParseCsv(asset.text);
        if (rows.Count == 0) return;

        List<string> header = rows[0];
        languages = new string[header.Count - 1];
        for (int i = 1; i < header.Count; i++) languages[i - 1] = header[i].Trim();

        for (int r = 1; r < rows.Count; r++)
        {
            List<string> row = rows[r];
            string key = row[0].Trim();
            if (key.Length == 0 || texts.ContainsKey(key)) continue;
            texts[key] = row.GetRange(1, row.Count - 1).ToArray();
        }
        column = Array.IndexOf(languages, current);
    }

    static List<List<string>> ParseCsv(string text)
    {
        List<List<string>> rows = new List<List<string>>();
        List<string> row = new List<string>();
        StringBuilder field = new StringBuilder();
        bool quoted = false;
        int start = text.Length > 0 && text[0] == '\uFEFF' ? 1 : 0;

        for (int i = start; i <= text.Length; i++)
        {
            char c = i < text.Length ? text[i] : '\n';
            if (quoted && i < text.Length)
            {
                if (c != '"') field.Append(c);
                else if (i + 1 < text.Length && text[i + 1] == '"')
                {
                    field.Append('"');
                    i++;
                }
                else quoted = false;
            }
            else if (c == '"') quoted = true;
            else if (c == ',')
            {
                row.Add(field.ToString());
                field.Length = 0;
            }
            else if (c == '\r' || c == '\n')
            {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                row.Add(field.ToString());
                field.Length = 0;
                if (row.Count > 1 || row[0].Trim().Length > 0) rows.Add(row);
                row = new List<string>();
            }
            else field.Append(c);
        }
        return rows;
    }
}
