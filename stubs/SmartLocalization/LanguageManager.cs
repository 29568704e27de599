// Stand-in for the SmartLocalization library: reads the language data shipped in src/Languages
// (one Key=Value a line, "\n" in a value meaning a new line) from the output's Languages folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    public class SmartCultureInfo
    {
        public string languageCode;

        public SmartCultureInfo(string languageCode)
        {
            this.languageCode = languageCode;
        }
    }

    public class LanguageManager : MonoBehaviour
    {
        private static LanguageManager instance;

        private Dictionary<string, string> texts = new Dictionary<string, string>();

        public event ChangeLanguageEventHandler OnChangeLanguage;

        public static LanguageManager Instance
        {
            get
            {
                // A destroyed manager compares equal to null, so a new one is made in its place.
                if (instance == null)
                {
                    GameObject go = new GameObject("LanguageManager");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<LanguageManager>();
                }
                return instance;
            }
        }

        public static bool HasInstance
        {
            get { return instance != null; }
        }

        public string LoadedLanguage
        {
            get;
            private set;
        } = string.Empty;

        private static string DataFolder
        {
            // Language files are read from a folder beside the program's binaries, while the real
            // library loads its language data as Unity resources.
            get { return Path.Combine(AppContext.BaseDirectory, "Languages"); }
        }

        public SmartCultureInfo GetSupportedSystemLanguage()
        {
            string code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            if (File.Exists(Path.Combine(DataFolder, code + ".txt")))
            {
                return new SmartCultureInfo(code);
            }
            return null;
        }

        public void ChangeLanguage(string languageCode)
        {
            texts.Clear();
            LoadedLanguage = string.Empty;

            string file = Path.Combine(DataFolder, languageCode + ".txt");
            if (File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    int split = line.IndexOf('=');
                    if (split > 0)
                    {
                        texts[line.Substring(0, split).Trim()] = line.Substring(split + 1).Replace("\\n", "\n");
                    }
                }
                LoadedLanguage = languageCode;
            }

            if (OnChangeLanguage != null)
            {
                OnChangeLanguage(this);
            }
        }

        public bool HasKey(string key)
        {
            return texts.ContainsKey(key);
        }

        /// <summary>
        /// Gives null for a key the loaded language lacks.
        /// </summary>
        public string GetTextValue(string key)
        {
            string value;
            return texts.TryGetValue(key, out value) ? value : null;
        }
    }
}
