/*
 * Loads a JSON localization table from Unity Resources on first use and answers key lookups
 * against it. A string extension lets a key be localized as "key".Localize().
 */
using UnityEngine;
using System.Collections;
using System;
using DaldeVel.JSONParser;

namespace DaldeVel.Manager
{
    public class DaldeVelLocalizationManager
    {
        private static DaldeVelLocalizationManager singleton;

        private Hashtable language;

        public DaldeVelLocalizationManager()
        {
        }
        #region Properties

        public static DaldeVelLocalizationManager Singleton
        {
            get
            {
                if (singleton == null)
                {
                    singleton = new DaldeVelLocalizationManager();
                }

                return singleton;
            }
        }

        public Hashtable Language {
            get {

                // The table is parsed once, on first access, and reused after that.
                if (this.language == null)
                {
                    this.LoadDefaultLanguage();
                }

                return this.language;
            }
        }
        #endregion

        public void LoadDefaultLanguage()
        {
            string lang = GetLanguage();
            string lFileName = string.Format("Localization/{0}", lang);
            UnityEngine.Object lFile = Resources.Load(lFileName);

            if (lFile == null)
            {
                // escolheu um idioma que não existe
                lFile = Resources.Load("Localization/Polish");
            }

            // Resources.Load looks for Localization/<language> under a Resources folder, and
            // MiniJsonExtensions parses the asset's text into a Hashtable.
            this.language = MiniJsonExtensions.hashtableFromJson((lFile as TextAsset).text);
        }

        public string GetElement(string key) {
            return Language.GetElement<string>(key);
        }

        public bool Contains(string key) {
            return Language.ContainsElement(key);
        }

        public string GetLanguage() {
            // The language is fixed here, so every lookup uses the Polish table.
            return "Polish";
        }
    }
}

public static class StringExtensions {
    /// <summary>
    /// Goes through the shared singleton, so the first call also loads the table.
    /// </summary>
    public static string Localize(this string element) {
        return DaldeVel.Manager.DaldeVelLocalizationManager.Singleton.GetElement(element);
    }
}
