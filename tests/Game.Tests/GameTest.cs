/*
 * Tests run one at a time because the engine loop, the cleared singletons and the data-path
 * environment variable are all process-wide. The constructor sets everything up, and Restart can
 * repeat the engine part in the middle of a test while keeping the saved data. Dispose resets the
 * engine and deletes the folder. Helpers build scene trees from slash-separated paths, register
 * prefabs and assemble the popup UI, and NoErrors reads the log that the engine fills when a
 * message or coroutine throws.
 */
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
            // A GUID in N format gives 32 hex digits without hyphens, so every test gets a new
            // folder of its own.
            dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataPath);
            Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", dataPath);
            // Prefs are cleared ahead of Restart, whose EngineLoop.Reset reloads them.
            PlayerPrefs.DeleteAll();
            Restart();
            // Restart clears only static fields typed as their own class, so these int statics
            // must be set back by hand.
            PopupControlBehaviour.PromotionalCounter = 0;
            PopupControlBehaviour.PromotionalLoop = 5;
        }

        /// <summary>A restart of the engine: the scene emptied and the singletons dropped, the
        /// saved data kept.</summary>
        protected static void Restart()
        {
            // The scene is torn down first, so OnDestroy messages run while the singletons are
            // still set.
            EngineLoop.Reset();
            foreach (var assembly in new[] { typeof(DaldeVel.CandyAnalytics).Assembly, typeof(BHClient).Assembly })
            {
                foreach (var type in assembly.GetTypes())
                {
                    foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
                    {
                        // This matches the singleton pattern, a static field whose type is its
                        // declaring class. A writable static Foo field in class Foo is set to
                        // null, while readonly fields, structs and UnityEngine types keep their
                        // values.
                        if (field.FieldType == type && !field.IsInitOnly && !type.IsValueType && type.Namespace != "UnityEngine")
                        {
                            field.SetValue(null, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The path is walked one name at a time, and a missing node is created under the current
        /// one. For example, Node(go, "Text/Label") reuses an existing Text child and adds Label
        /// under it. Setting parent also sends Awake when the tree is active.
        /// </summary>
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

        /// <summary>
        /// This always adds a new component, even when the node already has one of that type.
        /// </summary>
        protected static T Add<T>(GameObject root, string path) where T : Component, new() => Node(root, path).AddComponent<T>();

        protected static string Text(Transform t, string path) => t.Find(path).GetComponent<UILabel>().text;

        // A prefab stand-in: registered, so it stays out of the scene.
        protected static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            Resources.Register("Test/" + name, go);
            return go;
        }

        // The UI camera holding the loading view and the popup root with its prefabs, as a scene holds them.
        protected static PopupControlBehaviour PopupRoot(bool checkPromotion = false, bool store = false)
        {
            GameObject image = Prefab("Image"), promo = Prefab("Promotional");
            Add<UISprite>(image, "Sprite");
            Add<UILabel>(image, "Label");
            var p = new[] { Prefab("Popup"), Prefab("Alert") };
            foreach (GameObject go in p)
            {
                go.AddComponent<UIAnchor>();
                go.AddComponent<BringAnimation>();
                foreach (string l in "Title Text/Label Button1/Label Button2/Label".Split(' '))
                    Add<UILabel>(go, l).transform.localScale = new Vector3(20, 20, 1);
                Add<UISprite>(go, "Background/Base");
                Add<UISprite>(go, "Text/Base");
                Node(go, "Background/Graves");
                Add<UIGrid>(go, "Images");
                for (int b = 1; b <= 2; b++)
                {
                    GameObject button = Node(go, "Button" + b);
                    // With b = 1 and b = 2, the buttons sit at x -120 and x 120.
                    button.transform.localPosition = new Vector3(b * 240 - 360, 0, 0);
                    button.AddComponent<BoxCollider>();
                    button.AddComponent<PopupClickDelegateBehaviour>();
                    UISprite bg = Add<UISprite>(button, "Background");
                    (bg.width, bg.height, bg.transform.localScale) = (200, 60, new Vector3(1, 60, 1));
                }
            }
            Add<PopupCloseButtonBehaviour>(p[0], "CloseButton");
            Add<CloseButtonBehaviour>(p[1], "CloseButton");
            UIPopup popup = p[0].AddComponent<UIPopup>();
            (popup.ImagePrefab, popup.MinTextBaseHeight) = (image, 100);
            UIAlertPopup alert = p[1].AddComponent<UIAlertPopup>();
            (alert.MinTextBaseHeight, alert.Width) = (100, 500);
            promo.AddComponent<PromotionalPopupBehaviour>();
            foreach (string l in "Title Description Price NormalPrice DropRate".Split(' '))
                Add<UILabel>(promo, l);
            Add<UISprite>(promo, "Image");
            Add<BuyButtonBehaviour>(promo, "Buy");
            Resources.Register("Promotions/BlackFriday/Promotion", new GameObject("BlackFriday"));

            var cam = new GameObject("Camera");
            cam.AddComponent<Camera>();
            cam.AddComponent<UICamera>();
            Add<LoadingViewControlBehaviour>(cam, "Loading").Label = Add<UILabel>(cam, "Loading/Label");
            GameObject root = Node(cam, "Popups");
            // The root stays inactive while the fields below are set. AddComponent on an inactive
            // object sends no Awake, so Awake of PopupControlBehaviour runs only at
            // SetActive(true), when it can see them.
            root.SetActive(false);
            var c = root.AddComponent<PopupControlBehaviour>();
            (c.Popup, c.AlertPopup, c.LifePopup, c.PromotionalPopup, c.HasCheckPromotionPopup, c.Store) = (p[0], p[1], p[1], promo, checkPromotion, store);
            root.SetActive(true);
            return c;
        }

        /// <summary>No message or coroutine threw, and every required receiver was there.</summary>
        protected static void NoErrors() => Assert.DoesNotContain(Debug.Logged, l => l.Contains("Exception") || l.Contains("no receiver"));

        public void Dispose()
        {
            EngineLoop.Reset();
            Directory.Delete(dataPath, true);
        }
    }
}
