/*
 * Checks Lang's lookups and saving. A key missing in one language falls back to English and then
 * to an empty string. A value set and written with SaveAll is read back from the language files
 * once the private cache is cleared.
 */
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class LangTests
{
    [Fact]
    public void MissingKeysFallBackToEnglishThenToEmpty()
    {
        Engine.Reset();
        Lang.set("onlyinenglish", "English text", "English");

        Assert.Equal("English text", Lang.get("onlyinenglish", "German"));
        Assert.Equal(string.Empty, Lang.get("nowhere", "German"));
        Assert.Equal("Уровень", Lang.get("level", "Russian"));
    }

    [Fact]
    public void SetThenSaveAllIsReadBackFromTheFiles()
    {
        Engine.Reset();
        // Working on a temporary copy of Resources, with dataPath pointed at it, keeps SaveAll
        // from rewriting the build's own files.
        string copy = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(copy + "/Resources");
        foreach (string file in Directory.GetFiles(Application.dataPath + "/Resources"))
        {
            File.Copy(file, copy + "/Resources/" + Path.GetFileName(file));
        }
        Application.dataPath = copy;

        Lang.set("level", "Étage & <salle>", "French");
        Assert.Equal("Étage & <salle>", Lang.get("level", "French"));
        Lang.SaveAll();
        Assert.Equal(File.ReadAllText(copy + "/Resources/French.txt"), Lang.LangToXml("French"));
        // Clearing the private hashtables field by reflection forces the next get to reload from
        // the files on disk.
        IDictionary cache = (IDictionary)typeof(Lang).GetField("hashtables", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        cache.Clear();

        Assert.Equal("Étage & <salle>", Lang.get("level", "French"));
        Assert.Equal("Livello", Lang.get("level", "Italian"));
        cache.Clear();
        Directory.Delete(copy, true);
    }
}
