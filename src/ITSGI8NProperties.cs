/*
 * Loads the key=value texts on the first access to Instance and then looks them up by key.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton with the game's texts, read once from the key=value lines of Resources/i18n.txt.
/// </summary>
public class ITSGI8NProperties
{
    #region INSTANCIA
    static private ITSGI8NProperties _instance;
    private Dictionary<string, string> texts = new Dictionary<string, string>();
    #endregion

    private ITSGI8NProperties()
    {
        foreach (string line in Resources.Load<TextAsset>("i18n").text.Split('\n'))
        {
            // Each line is split at its first '=', so a value may contain '='. Lines without '=',
            // or starting with it, are skipped, and a repeated key keeps its last value.
            int idx = line.IndexOf('=');
            if (idx > 0)
            {
                texts[line.Substring(0, idx).Trim()] = line.Substring(idx + 1).Trim();
            }
        }
    }

    static public ITSGI8NProperties Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ITSGI8NProperties();
            }
            return _instance;
        }
    }

    public string GetText(string key)
    {
        // An unknown key throws KeyNotFoundException.
        return texts[key];
    }
}
