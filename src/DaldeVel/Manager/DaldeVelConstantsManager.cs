using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DaldeVel.JSONParser;

namespace DaldeVel.Manager
{
    /// <summary>
    /// Reads the constants files Resources/Constants/&lt;file&gt;.json, each once.
    /// </summary>
    public class DaldeVelConstantsManager
    {
        private static DaldeVelConstantsManager singleton;

        private Dictionary<string, Hashtable> files = new Dictionary<string, Hashtable>();

        #region Properties

        public static DaldeVelConstantsManager Singleton
        {
            get
            {
                if (singleton == null)
                {
                    singleton = new DaldeVelConstantsManager();
                }

                return singleton;
            }
        }
        #endregion

        public T GetElement<T>(string file, string path)
        {
            return Load(file).GetElement<T>(path);
        }

        public T GetElement<T>(string file)
        {
            // An empty path returns the whole table converted to T.
            return GetElement<T>(file, string.Empty);
        }

        public bool Contains(string file)
        {
            return Load(file) != null;
        }

        private Hashtable Load(string file)
        {
            Hashtable data;
            if (!files.TryGetValue(file, out data))
            {
                TextAsset asset = Resources.Load(string.Format("Constants/{0}", file)) as TextAsset;
                data = asset == null ? null : asset.text.hashtableFromJson();
                // A missing file is cached as null as well, so it is never looked up again.
                // Contains then reports false, and GetElement with a non-empty path throws
                // KeyNotFoundException.
                files[file] = data;
            }

            return data;
        }
    }
}
