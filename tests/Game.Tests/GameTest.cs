using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test starts from a clean game: its own saved-data folder, an empty scene, and the
    /// game's and the stand-ins' singletons dropped so they are made anew on first use.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        private readonly string dataPath;

        protected GameTest()
        {
            dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataPath);
            Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", dataPath);
            PlayerPrefs.DeleteAll();
            Restart();
            PopupControlBehaviour.PromotionalCounter = 0;
            PopupControlBehaviour.PromotionalLoop = 5;
        }

        /// <summary>A restart of the engine: the scene emptied and the singletons dropped, the
        /// saved data kept.</summary>
        protected static void Restart()
        {
            EngineLoop.Reset();
            foreach (var assembly in new[] { typeof(DaldeVel.CandyAnalytics).Assembly, typeof(BHClient).Assembly })
            {
                foreach (var type in assembly.GetTypes())
                {
                    foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
                    {
                        if (field.FieldType == type && !field.IsInitOnly && !type.IsValueType && type.Namespace != "UnityEngine")
                        {
                            field.SetValue(null, null);
                        }
                    }
                }
            }
        }

        protected static GameObject Node(GameObject root, string path)
        {
            Transform t = root.transform;
            foreach (string n in path.Split('/'))
            {
                Transform c = t.Find(n);
                if (c == null) { c = new GameObject(n).transform; c.parent = t; }
                t = c;
            }
            return t.gameObject;
        }

        protected static T Add<T>(GameObject root, string path) where T : Component, new() => Node(root, path).AddComponent<T>();

        protected static string Text(Transform t, string path) => t.Find(path).GetComponent<UILabel>().text;

        public void Dispose()
        {
            EngineLoop.Reset();
            Directory.Delete(dataPath, true);
        }
    }
}
