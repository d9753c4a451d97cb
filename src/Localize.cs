/*
 * Looks up display text by key in a key = value text resource chosen by system language: "ja" for
 * Japanese and "en" for every other language. The table is loaded on the first GetString call.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class Localize
{
    private static Hashtable textTable = null;

    private static void initTable()
    {
        string lang = "en";
        if (Application.systemLanguage == SystemLanguage.Japanese) {
            lang = "ja";
        }
        TextAsset text = Resources.Load(lang,typeof(TextAsset)) as TextAsset;
        textTable = new Hashtable();
        textTable.Clear();
        
        StringReader sr = new StringReader(text.text);
        string key = null;
        string val = null;
        string line;
        while ((line = sr.ReadLine()) != null) {
            int index = line.IndexOf('=');
            if (index > 0) {
                // The offsets assume one space on each side of '='; "TITLE = Hello" gives the key
                // "TITLE" and the value "Hello". Lines without '=', or starting with it, are
                // skipped, and a duplicate key makes Hashtable.Add throw.
                key = line.Substring(0, index - 1);
                val = line.Substring(index + 2, line.Length - index - 2);
                val = val.Replace("/n", "\n");
                textTable.Add(key, val);
            }
        }
        sr.Close();
    }

    public static string GetString(string key)
    {
        if (textTable == null) {
            initTable();
        }
        
        // A missing key returns null.
        return (string)textTable[key];
    }
}
