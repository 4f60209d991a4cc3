// Stands in for the Unity engine: assets (TextAsset, Texture, AudioClip, Mesh), WWW and the built-in components.
using System;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }

    public class AudioClip : Object
    {
        public float length = 2f;
    }

    public class Mesh : Object
    {
        public bool isReadable = true;
    }

    // Every address but file:// fails: there is no network here. The answer is there at once.
    public class WWW : IDisposable
    {
        byte[] bytes;
        public string error { get; }

        public WWW(string url)
        {
            if (!url.StartsWith("file://")) error = "Could not resolve host: no network here";
            else if (!File.Exists(url.Substring(7))) error = "Couldn't open file " + url.Substring(7);
            else bytes = File.ReadAllBytes(url.Substring(7));
        }

        public Texture2D texture
        {
            get { return bytes != null && bytes.Length > 3 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G' ? new Texture2D() : null; }
        }

        public void Dispose() { bytes = null; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute;
        public float volume = 1;
        float startTime = float.NaN;

        public void Play() { startTime = Time.time; }

        // Plays while its clip lasts, counted in engine time; a looping clip plays on.
        public bool isPlaying { get { return clip != null && !float.IsNaN(startTime) && (loop || Time.time < startTime + clip.length); } }
    }

    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);
        public float orthographicSize = 5;

        public static Camera main
        {
            get
            {
                foreach (GameObject g in EngineLoop.objects.ToArray())
                    if (g && g.activeInHierarchy && g.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }

        public static Camera mainCamera { get { return main; } }

        // An orthographic view centred on the camera, orthographicSize half the screen height.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            float k = Screen.height / (2 * orthographicSize);
            return new Vector3(Screen.width / 2f + d.x * k, Screen.height / 2f + d.y * k, d.z);
        }
    }

    public class Animation : Behaviour { }
    public class Renderer : Component { }
    public class Collider : Component { }
    public class Rigidbody : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh, sharedMesh;
    }
}
