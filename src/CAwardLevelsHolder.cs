/*
 * Loads award thresholds from the XML text resource AwardLevels into a static dictionary and
 * answers lookups by level name. The first instance to wake becomes Instance, survives scene loads
 * and fills the dictionary; later copies destroy themselves. Each key maps to integers from a
 * pipe-separated attribute, and getLevelByName picks one of them by a letter suffix.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class CAwardLevelsHolder : MonoBehaviour {

        public static CAwardLevelsHolder Instance = null;

     

        string insrustionName = "AwardLevels";

        static Dictionary<string, int[]> textDictionary = new Dictionary<string, int[]>();

        void Awake()
        {
            if (Instance != null && Instance != this)
            {
                DestroyObject(gameObject);
                return;
            }
            Instance = this;
            DontDestroyOnLoad(gameObject);
            fillDictionary();
        }

        void fillDictionary()
        {
            string text = Resources.Load<TextAsset>(insrustionName).text;
            XmlDocument doc = new XmlDocument();
            // With no resolver the parser fetches no external DTDs or entities.
            doc.XmlResolver = null;
            Debug.Log(text);
            doc.LoadXml(text);
            // Only phrase elements with two or more attributes count: the first attribute is the
            // key, the second a list such as 3|5|8. int.Parse throws on any non-numeric part and
            // stops the load.
            foreach (XmlNode level in doc.DocumentElement) //Load every  phrase from resource file
            {
                if (level.Name != "phrase") continue;
                if (level.Attributes.Count < 2) continue;
                string k = level.Attributes[0].Value;
                string[] values = level.Attributes[1].Value.Split('|');
                int[] v = new int[values.Length];

                for (int i = 0; i < values.Length; i++)
                    v[i] = int.Parse(values[i]);
               

                // A duplicate key is logged and the first value is kept.
                if (textDictionary.ContainsKey(k))
                {
                    Debug.Log("Double Key:" + k);
                }
                else
                {
                    textDictionary.Add(k, v);
                }

            }

        }

        public int getLevelByName(string key)
        {
            if (textDictionary.ContainsKey(key))
            {
                return getLevelsByShortName(key)[0];
            }
            // Fallback for names with a suffix: for "a_b_s" the key "a_b" is looked up and s
            // selects index 1; b gives 0, g gives 2, and any other letter or a missing key gives
            // -1.
            int index_of_last_underscore=key.LastIndexOf('_');
            if (index_of_last_underscore < 0 || index_of_last_underscore + 1 >= key.Length)
                return -1;
            char letter_after_last_underscore=key[index_of_last_underscore + 1];
            key=key.Remove(index_of_last_underscore,key.Length-index_of_last_underscore);
            if (!textDictionary.ContainsKey(key))
                return -1;
            int[] array = getLevelsByShortName(key);
            switch (letter_after_last_underscore)
            {
                case 'b':
                    return array[0];
                case 's':
                    return array[1];
                case 'g':
                    return array[2];
            }
            return -1;
        }

        public int[] getLevelsByShortName(string key)
        {
            if (!textDictionary.ContainsKey(key))
            {
                return new int[0];
            }
            int[] value;
            textDictionary.TryGetValue(key, out value);
            return  value;
        }

}
