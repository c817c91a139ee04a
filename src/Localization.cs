using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts by key and language, read from the Resources table "Localization": first row
/// "Key" then one column per SystemLanguage name, English first.
/// </summary>
public static class Localization
{
    private static List<string> languages = new List<string>();
    private static Dictionary<string, CsvRow> rows = new Dictionary<string, CsvRow>();

    public static void Initialize()
    {
        languages = new List<string>();
        rows = new Dictionary<string, CsvRow>();
        TextAsset table = Resources.Load<TextAsset>("Localization");
        if (table == null)
        {
            Debug.LogError("Localization table not found");
            return;
        }
        CsvSheet sheet = new CsvSheet(table.text);
        if (sheet.Count == 0)
        {
            return;
        }
        foreach (string language in sheet[0])
        {
            languages.Add(language.Trim());
        }
        for (int i = 1; i < sheet.Count; i++)
        {
            if (sheet[i].Count > 0 && sheet[i][0].Trim() != string.Empty)
            {
                rows[sheet[i][0].Trim()] = sheet[i];
            }
        }
    }

    /// <summary>
    /// The text of key in language; English where that language has no column or an empty cell,
    /// the key itself where the key is unknown.
    /// </summary>
    public static string GetString(string language, string key)
    {
        CsvRow row;
        if (key == null || !rows.TryGetValue(key.Trim(), out row))
        {
            return key;
        }
        int column = languages.IndexOf(language);
        if (column > 0 && column < row.Count && row[column] != string.Empty)
        {
            return row[column];
        }
        return row.Count > 1 ? row[1] : key;
    }
}
