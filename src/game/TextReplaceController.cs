/*
 * Loads the LocalSet XML once, lazily, into a static key-to-text dictionary. Every lookup first
 * calls load. If the asset is missing, the table stays unloaded and later calls try again. A
 * failed lookup returns the key itself.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

namespace game
{
    /// <summary>
    /// Text table LocalSet from Resources: each phrase's first attribute is the key, the second
    /// the text; "{0}" in a text is where getTextWithParameter puts its value.
    /// </summary>
    public static class TextReplaceController
    {
        static Dictionary<string, string> texts;

        public static bool isInstance
        {
            // Reading this property triggers the load and reports whether LocalSet was found.
            get { return load(); }
        }

        public static string getTextByKey(string key)
        {
            string text;
            if (load() && texts.TryGetValue(key, out text))
                return text;
            // An unknown key comes back as raw text instead of failing.
            return key;
        }

        public static string getTextWithParameter(string key, string value)
        {
            // Replaces every "{0}"; for example, the text "Gold: {0}" with value "5" gives "Gold:
            // 5".
            return getTextByKey(key).Replace("{0}", value);
        }

        static bool load()
        {
            if (texts != null)
                return true;
            TextAsset asset = Resources.Load<TextAsset>("LocalSet");
            if (asset == null)
                return false;
            XmlDocument doc = new XmlDocument();
            // With a null resolver the parser does not fetch external DTDs or entities.
            doc.XmlResolver = null;
            doc.LoadXml(asset.text);
            texts = new Dictionary<string, string>();
            foreach (XmlNode phrase in doc.DocumentElement)
            {
                // Only direct children of the root named phrase count, and their attributes are
                // read by position, not by name.
                if (phrase.Name != "phrase" || phrase.Attributes.Count < 2)
                    continue;
                // When a key repeats, the last phrase's text wins.
                texts[phrase.Attributes[0].Value] = phrase.Attributes[1].Value;
            }
            return true;
        }
    }
}
