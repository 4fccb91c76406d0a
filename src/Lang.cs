/*
 * Looks up localized strings by key. Each language's table is loaded on first use from an XML text
 * asset in Resources named after the language and cached in a static dictionary. The language
 * comes from the "Language" PlayerPref, and missing keys fall back to English. set edits only the
 * cached table, and SaveAll writes the tables back as XML files in the same format LoadHashTable
 * reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Security;
using System.Xml;

public class Lang
{
    /// <summary>
    /// Cache keyed by language name; entries are never removed, so edits made through set persist
    /// for the rest of the run.
    /// </summary>
    private static Dictionary<string, Hashtable> hashtables = new Dictionary<string, Hashtable>();

    public static void setLanguage(string language)
    {
        PlayerPrefs.SetString("Language", language);
    }

    private static Hashtable LoadHashTable(string language)
    {
        XmlDocument afile = new XmlDocument();
        // With no resolver, external entities and DTD references in the asset are not fetched.
        afile.XmlResolver = null;
        TextAsset xmltext = (TextAsset)Resources.Load(language);
        afile.LoadXml(xmltext.text);
        Hashtable hashtable = new Hashtable();
        // Reads each child element of the root's "translations" element as a name attribute mapped
        // to its inner text. Hashtable.Add throws on a duplicate name.
        XmlElement translations = afile.DocumentElement["translations"];
        if (translations != null)
        {
            IEnumerator ienum = translations.GetEnumerator();
            while (ienum.MoveNext())
            {
                XmlElement xele = (XmlElement)ienum.Current;
                hashtable.Add(xele.GetAttribute("name"), xele.InnerText);
            }
        }
        else
        {
            // The empty table is still cached, so every later lookup in this language falls back
            // to English.
            Debug.LogError("The specified language does not exist: " + language);
        }

        return hashtable;
    }

    public static string get(string name)
    {
        return get(name, PlayerPrefs.GetString("Language", "English"));
    }

    public static string get(string name, string language)
    {
        Hashtable hstable = getHashtable(language);

        // Example: a key missing in French is retried in English, and if it is missing there too,
        // the result is an empty string.
        if (!hstable.ContainsKey(name))
        {
            if (language != "English")
                return Lang.get(name, "English");
            else
            {
                return string.Empty;
            }
        }
        else
        {
            return (string)hstable[name];
        }
    }

    public static void set(string key, string value, string language)
    {
        // Remove does nothing when the key is absent, so the pair acts as an overwrite and Add
        // cannot hit a duplicate.
        getHashtable(language).Remove(key);
        getHashtable(language).Add(key, value);
    }

    public static Hashtable getHashtable(string language)
    {
        if (!hashtables.ContainsKey(language))
            hashtables.Add(language, LoadHashTable(language));

        Hashtable result;
        hashtables.TryGetValue(language, out result);

        return result;
    }
    
    /// <summary>
    /// Each LangToXml call loads its language first if it is not yet cached. Files are named
    /// "&lt;language&gt;.txt" so that Resources.Load(language) finds them again.
    /// </summary>
    public static void SaveAll()
    {
        string l;
		
		l = "French";
        File.WriteAllText(Application.dataPath + "/Resources/" + l + ".txt", LangToXml(l));
		
        l = "English";
        File.WriteAllText(Application.dataPath + "/Resources/" + l + ".txt", LangToXml(l));
        
        l = "Spanish";
        File.WriteAllText(Application.dataPath + "/Resources/" + l + ".txt", LangToXml(l));
		
		l = "Russian";
        File.WriteAllText(Application.dataPath + "/Resources/" + l + ".txt", LangToXml(l));
		
        l = "German";
        File.WriteAllText(Application.dataPath + "/Resources/" + l + ".txt", LangToXml(l));

        l = "Italian";
        File.WriteAllText(Application.dataPath + "/Resources/" + l + ".txt", LangToXml(l));

        l = "Portuguese";
        File.WriteAllText(Application.dataPath + "/Resources/" + l + ".txt", LangToXml(l));
        
    }

    public static string LangToXml(string language)
    {
        string txt = "<languages><translations>\n";
        foreach(DictionaryEntry entry in getHashtable(language))
        {
            // Escape replaces XML special characters in keys and values. Entries come out in
            // Hashtable enumeration order, not in the order of the source file.
            txt += "<string name=\"" + SecurityElement.Escape((string)entry.Key) + "\">" + SecurityElement.Escape((string)entry.Value) + "</string>\n";
        }
        txt += "</translations></languages>";
        return txt;
    }
}
