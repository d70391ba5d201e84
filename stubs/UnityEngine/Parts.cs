// Stand-in for the Unity engine's state-only parts (renderers, materials, textures, lights,
// camera, animation, audio, particles, joints, render settings), its host-set state (Time, Input,
// Screen), Resources, Application, PlayerPrefs, Debug, the immediate-mode GUI and WWW.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { }
        public Material(Material source) { name = source.name; color = source.color; }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Reads the size from a PNG's IHDR chunk; other bytes give an 8×8 texture, as Unity's error texture.</summary>
        internal static Texture2D FromBytes(byte[] data)
        {
            if (data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
                return new Texture2D(BigEndian(data, 16), BigEndian(data, 20));
            return new Texture2D(8, 8);
        }
        static int BigEndian(byte[] b, int i) { return b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        Material[] slots;
        bool ownMaterial;
        /// <summary>Object-space bounds of the mesh; the host or ObjReader sets them.</summary>
        public Bounds localBounds;

        /// <summary>The first read gives this renderer its own copy of the material, as in Unity.</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial && sharedMaterial != null) { sharedMaterial = new Material(sharedMaterial); ownMaterial = true; }
                return sharedMaterial;
            }
            set { sharedMaterial = value; ownMaterial = false; slots = null; }
        }
        public Material[] materials
        {
            // Returns a new array holding the same Material objects, whereas Unity's materials
            // getter gives this renderer its own instanced copies.
            get { return slots != null ? (Material[])slots.Clone() : new[] { sharedMaterial }; }
            set { slots = (Material[])value.Clone(); sharedMaterial = slots.Length > 0 ? slots[0] : null; ownMaterial = false; }
        }
        public Bounds bounds
        {
            get
            {
                // Ignores rotation, unlike Unity, whose bounds enclose the rotated mesh.
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(localBounds.center), Vector3.Scale(localBounds.size, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z))));
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    /// <summary>Maps screen points to the world as an orthographic camera of this size does.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float k = orthographicSize * 2 / Screen.height;
            return transform.position + transform.right * ((p.x - Screen.width / 2f) * k) + transform.up * ((p.y - Screen.height / 2f) * k) + transform.forward * p.z;
        }
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.forward); }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop is called, unlike Unity, where it turns false when the
        /// clip ends; nothing is actually played here.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        public int oneShots;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// Only counts calls and ignores the clip, whereas Unity plays it alongside the current
        /// sound.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { oneShots++; }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class CharacterJoint : Component
    {
        public Rigidbody connectedBody;
    }

    public static class RenderSettings
    {
        public static Material skybox;
        public static bool fog;
        public static float fogDensity;
        public static Color fogColor;
        public static Color ambientLight;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        /// <summary>
        /// Draws nothing, unlike Unity, which shows the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime = 0.02f;
        public static float timeScale = 1;
        /// <summary>
        /// A constant here, whereas Unity lets fixedDeltaTime be set.
        /// </summary>
        public const float fixedDeltaTime = 0.02f;
        public static int frameCount;
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    /// <summary>The host sets the touches, tilt and keys of the frame.</summary>
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static Vector3 acceleration;
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        /// <summary>
        /// Taken from the first touch, or zero with no touches; Unity reports the mouse pointer.
        /// </summary>
        public static Vector3 mousePosition { get { return touches.Length > 0 ? (Vector3)touches[0].position : Vector3.zero; } }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
    }

    /// <summary>Assets the host registered by path. A registered GameObject becomes a prefab: out of the scene.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal static void Clear() { assets.Clear(); }

        public static void Register(string path, Object asset)
        {
            GameObject go = asset as GameObject;
            if (go != null) MarkPrefab(go);
            assets[path] = asset;
        }

        static void MarkPrefab(GameObject go)
        {
            go.prefab = true;
            Engine.objects.Remove(go);
            foreach (Transform t in go.transform.kids) MarkPrefab(t.gameObject);
        }

        public static Object Load(string path)
        {
            Object asset;
            return assets.TryGetValue(path, out asset) ? asset : null;
        }
    }

    public static class Application
    {
        public static readonly List<string> openedURLs = new List<string>();
        internal static void Clear() { openedURLs.Clear(); }

        public static void OpenURL(string url)
        {
            openedURLs.Add(url);
            // Records and prints the URL instead of opening it as Unity does.
            Console.WriteLine("OpenURL " + url);
        }

        /// <summary>The scene is torn down at the end of the frame and the host's builder runs.</summary>
        public static void LoadLevel(string name) { Engine.pendingScene = name; }
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static float GetFloat(string key, float defaultValue) { object v; return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }
    }

    public class GUIRecord
    {
        public string text;
        public Texture texture;
        public Rect position;
        public float angle;
    }

    /// <summary>Records what OnGUI drew this frame.</summary>
    public static class GUI
    {
        public static Matrix4x4 matrix;
        public static readonly List<GUIRecord> drawn = new List<GUIRecord>();
        internal static void Clear() { drawn.Clear(); matrix = new Matrix4x4(); }
        public static void DrawTexture(Rect position, Texture image) { drawn.Add(new GUIRecord { texture = image, position = position, angle = matrix.angle }); }
    }

    public static class GUIUtility
    {
        /// <summary>
        /// Adds to one stored angle and replaces the pivot, whereas Unity multiplies GUI.matrix by
        /// a rotation about the pivot, so successive calls around different pivots do not compose
        /// here as they would in Unity.
        /// </summary>
        public static void RotateAroundPivot(float angle, Vector2 pivot) { GUI.matrix.angle += angle; GUI.matrix.pivot = pivot; }
    }

    public static class GUILayout
    {
        /// <summary>The text of the button that the host clicks this frame.</summary>
        public static string clicked;
        public static void Label(string text) { GUI.drawn.Add(new GUIRecord { text = text }); }
        public static bool Button(string text)
        {
            GUI.drawn.Add(new GUIRecord { text = text });
            return text == clicked;
        }
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
    }

    /// <summary>A real HTTP GET; HttpClient honours the standard proxy variables.</summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<byte[]> download;
        string failure;

        public WWW(string url)
        {
            download = Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage response = await client.GetAsync(url);
                    if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    return await response.Content.ReadAsByteArrayAsync();
                }
                catch (Exception e) { failure = e.Message; return new byte[0]; }
            });
        }

        public bool isDone { get { return download.IsCompleted; } }
        public string error { get { download.Wait(); return failure; } }
        public byte[] bytes { get { return download.Result; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
        public Texture2D texture { get { return Texture2D.FromBytes(bytes); } }
    }

    public static class Social
    {
        public static ISocialPlatform Active;
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform { }
}
