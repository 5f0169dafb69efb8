/*
 * Lazily builds a table of the key=value strings for whichever locale PlayerManager.Locale holds
 * at lookup time. It rebuilds the table only when that value differs from the locale last loaded.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Strings of the current locale, read from Resources/Localization/&lt;locale&gt;.txt as key=value lines.
/// </summary>
public class LocalizationManager : MonoBehaviour
{
    string loadedLocale;
    Dictionary<string, string> strings;

    public string GetLocalizedString(string key)
    {
        string locale = Managers.PlayerManager.Locale.Value;
        if (locale != loadedLocale)
        {
            strings = new Dictionary<string, string>();
            foreach (string line in Resources.Load<TextAsset>("Localization/" + locale).text.Split('\n'))
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                {
                    // Only the first '=' splits a line, so a value may contain '='. A repeated key
                    // keeps its last value.
                    strings[line.Substring(0, separator)] = line.Substring(separator + 1).TrimEnd('\r');
                }
            }
            loadedLocale = locale;
        }

        return strings[key];
    }
}
