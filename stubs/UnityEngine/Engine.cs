// Stand-in for the rest of UnityEngine that the game's scripts call (Application, Debug, Input, Screen, JsonUtility,
// Physics, Camera, rendering, audio, animation, particles, scene loading): not Unity. Rendering, sound and animation
// only keep the state that the code sets and reads; physics is plain (colliders are unit boxes at their transforms).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>Environment variable that points persistentDataPath somewhere else (tests and tries use a fresh one).</summary>
        public const string PersistentDataVariable = "GAME_PERSISTENT_DATA_PATH";

        static string s_dataPath;

        /// <summary>The repository's Assets folder, found upwards from the current folder.</summary>
        public static string dataPath
        {
            get
            {
                if (s_dataPath == null)
                {
                    string dir = Directory.GetCurrentDirectory();
                    while (dir != null && !Directory.Exists(Path.Combine(dir, "Assets", "StreamingAssets")))
                    {
                        dir = Path.GetDirectoryName(dir);
                    }
                    s_dataPath = Path.Combine(dir ?? Directory.GetCurrentDirectory(), "Assets").Replace('\\', '/');
                }
                return s_dataPath;
            }
        }

        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(PersistentDataVariable);
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "Game");
                }
                Directory.CreateDirectory(path);
                return path.Replace('\\', '/');
            }
        }

        /// <summary>
        /// Only records the request and writes a log line, where Unity hands the URL to the system
        /// to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            StandIn.Requests.Add("OpenURL " + url);
            Debug.Log("Application.OpenURL: " + url);
        }

        /// <summary>
        /// Only records and logs the request; the process keeps running, unlike Unity, where Quit
        /// ends the player.
        /// </summary>
        public static void Quit()
        {
            StandIn.Requests.Add("Quit");
            Debug.Log("Application.Quit");
        }
    }

    public static class Debug
    {
        /// <summary>Set false to keep the console quiet; the log is still kept in Lines.</summary>
        public static bool toConsole = true;
        public static readonly List<string> Lines = new List<string>();

        public static void Log(object message)
        {
            Write(message == null ? "Null" : message.ToString());
        }

        public static void LogError(object message)
        {
            Write("ERROR " + message);
        }

        /// <summary>
        /// Empty body: nothing is drawn, where Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        static void Write(string line)
        {
            if (Lines.Count > 5000)
            {
                Lines.RemoveRange(0, 1000);
            }
            Lines.Add(line);
            if (toConsole)
            {
                Console.Error.WriteLine(line);
            }
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    /// <summary>Reads the touches that the host sets in StandIn; a phone has no mouse (never pressed, at 0,0).</summary>
    public static class Input
    {
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static int touchCount { get { return StandIn.touches.Length; } }
        public static Touch[] touches { get { return (Touch[])StandIn.touches.Clone(); } }

        public static Touch GetTouch(int index)
        {
            return StandIn.touches[index];
        }

        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }

        /// <summary>
        /// Gives 0 for every axis name, where Unity reads the named axis from the Input Manager and
        /// errors on unknown names.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            return 0f;
        }
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
    }

    /// <summary>Public fields, as Unity's JsonUtility, on System.Text.Json.</summary>
    public static class JsonUtility
    {
        /// <summary>
        /// IncludeFields adds public fields, but System.Text.Json still writes and reads public
        /// properties too, which Unity's JsonUtility ignores.
        /// </summary>
        static readonly JsonSerializerOptions s_options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj)
        {
            return obj == null ? string.Empty : JsonSerializer.Serialize(obj, obj.GetType(), s_options);
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, s_options);
        }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Transform transform { get; internal set; }
        public Collider collider { get; internal set; }
    }

    /// <summary>A collider is a unit box at its transform, scaled by its world scale.</summary>
    public class Collider : Component
    {
    }

    public class MeshCollider : Collider
    {
    }

    public class Physics
    {
        public const int AllLayers = -1;

        static IEnumerable<Collider> ActiveColliders(int layerMask)
        {
            foreach (GameObject go in new List<GameObject>(StandIn.Objects))
            {
                if (go.activeInHierarchy && ((1 << go.layer) & layerMask) != 0)
                {
                    Collider c = go.GetComponent<Collider>();
                    if (c != null)
                    {
                        yield return c;
                    }
                }
            }
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in ActiveColliders(layerMask))
            {
                Vector3 half = c.transform.lossyScale * 0.5f;
                Vector3 d = position - c.transform.position;
                Vector3 outside = new Vector3(Math.Max(0f, Math.Abs(d.x) - Math.Abs(half.x)), Math.Max(0f, Math.Abs(d.y) - Math.Abs(half.y)), Math.Max(0f, Math.Abs(d.z) - Math.Abs(half.z)));
                if (outside.sqrMagnitude <= radius * radius)
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            // Tests every layer, where Unity's default mask is Physics.DefaultRaycastLayers, which
            // leaves out the Ignore Raycast layer.
            return Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity, AllLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            bool hit = false;
            foreach (Collider c in ActiveColliders(layerMask))
            {
                float t;
                // A ray that starts inside a box hits it at distance 0, since RayBox clamps tMin
                // at 0. Unity does not report colliders that contain the ray's origin.
                if (RayBox(origin, dir, c.transform.position, c.transform.lossyScale * 0.5f, out t) && (hit ? t < best : t <= best))
                {
                    best = t;
                    hit = true;
                    hitInfo = new RaycastHit { point = origin + dir * t, transform = c.transform, collider = c };
                }
            }
            return hit;
        }

        static bool RayBox(Vector3 o, Vector3 d, Vector3 center, Vector3 half, out float t)
        {
            float tMin = 0f;
            float tMax = float.PositiveInfinity;
            float[] oo = { o.x - center.x, o.y - center.y, o.z - center.z };
            float[] dd = { d.x, d.y, d.z };
            float[] hh = { Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z) };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dd[i]) < 1E-08f)
                {
                    if (Math.Abs(oo[i]) > hh[i])
                    {
                        t = 0f;
                        return false;
                    }
                    continue;
                }
                float t1 = (-hh[i] - oo[i]) / dd[i];
                float t2 = (hh[i] - oo[i]) / dd[i];
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
            }
            t = tMin;
            return tMin <= tMax;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;

        /// <summary>
        /// Adds the force straight to velocity, ignoring mass and time step. Unity's default
        /// ForceMode.Force applies it over the physics step, scaled by the body's mass.
        /// </summary>
        public void AddForce(Vector3 force) { velocity = velocity + force; }
        public void AddTorque(Vector3 torque) { angularVelocity = angularVelocity + torque; }
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    /// <summary>Projects with a pinhole model: fieldOfView (vertical) or orthographicSize, aspect from Screen.</summary>
    public sealed class Camera : Behaviour
    {
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public float fieldOfView = 60f;
        public float orthographicSize = 5f;
        public bool orthographic;

        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (GameObject go in StandIn.Objects)
                {
                    Camera c = go.activeInHierarchy ? go.GetComponent<Camera>() : null;
                    if (c != null)
                    {
                        if (go.CompareTag("MainCamera"))
                        {
                            return c;
                        }
                        // Falls back to the first active camera, where Unity gives null when no
                        // enabled camera is tagged MainCamera.
                        first = first ?? c;
                    }
                }
                return first;
            }
        }

        float Aspect { get { return (float)Screen.width / Screen.height; } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = orthographic ? orthographicSize : Math.Abs(local.z) * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            if (halfHeight == 0f)
            {
                halfHeight = 1E-06f;
            }
            float halfWidth = halfHeight * Aspect;
            return new Vector3(0.5f + local.x / halfWidth * 0.5f, 0.5f + local.y / halfHeight * 0.5f, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float vx = pos.x / Screen.width - 0.5f;
            float vy = pos.y / Screen.height - 0.5f;
            if (orthographic)
            {
                Vector3 offset = new Vector3(vx * 2f * orthographicSize * Aspect, vy * 2f * orthographicSize, 0f);
                return new Ray(transform.position + transform.rotation * offset, transform.forward);
            }
            float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 dir = new Vector3(vx * 2f * tan * Aspect, vy * 2f * tan, 1f);
            return new Ray(transform.position, transform.rotation * dir);
        }
    }

    public sealed class Light : Behaviour
    {
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public readonly HashSet<string> keywords = new HashSet<string>();

        public Material()
        {
        }

        public Material(Material source)
        {
            CopyPropertiesFromMaterial(source);
            name = source.name;
        }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            color = mat.color;
            floats.Clear();
            foreach (KeyValuePair<string, float> p in mat.floats)
            {
                floats[p.Key] = p.Value;
            }
            keywords.Clear();
            keywords.UnionWith(mat.keywords);
        }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public void EnableKeyword(string keyword) { keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { keywords.Remove(keyword); }
    }

    public sealed class RenderSettings : Object
    {
        /// <summary>A scene always has a skybox material.</summary>
        public static Material skybox = new Material { name = "Default-Skybox" };
    }

    /// <summary>Keeps its materials; material gives this renderer's own copy of the shared one, as in Unity.</summary>
    public class Renderer : Component
    {
        Material[] m_shared = { new Material { name = "Default-Material" } };
        bool m_instanced;

        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
        public bool receiveShadows = true;

        public Material sharedMaterial
        {
            get { return m_shared.Length > 0 ? m_shared[0] : null; }
            set { m_shared = new[] { value }; m_instanced = false; }
        }

        public Material material
        {
            get
            {
                if (!m_instanced && m_shared.Length > 0 && m_shared[0] != null)
                {
                    m_shared[0] = new Material(m_shared[0]);
                    m_instanced = true;
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; m_instanced = true; }
        }

        public Material[] materials
        {
            get
            {
                Material first = material;
                // Only the first material is turned into this renderer's copy, and the renderer's
                // own array is returned. Unity copies every material and returns a new array.
                return m_shared;
            }
            set { m_shared = value; m_instanced = true; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] m_positions = new Vector3[2];
        public bool useWorldSpace = true;
        public Color startColor = Color.white;
        public Color endColor = Color.white;

        public int positionCount
        {
            get { return m_positions.Length; }
            set { Array.Resize(ref m_positions, value); }
        }

        public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_positions[index]; }

        public void SetColors(Color start, Color end)
        {
            startColor = start;
            endColor = end;
        }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
    }

    public sealed class Sprite : Object
    {
    }

    public sealed class Font : Object
    {
    }

    public sealed class AudioClip : Object
    {
    }

    /// <summary>Keeps what plays: clip, volume, loop, playing or paused; the one-shot sounds it was asked for.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        bool m_playing;

        public static readonly List<AudioClip> oneShots = new List<AudioClip>();
        public static readonly List<AudioClip> playedAtPoint = new List<AudioClip>();

        public bool isPlaying { get { return m_playing && clip != null; } }

        public void Play() { m_playing = true; }
        public void Stop() { m_playing = false; }
        public void Pause() { m_playing = false; }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            oneShots.Add(clip);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            playedAtPoint.Add(clip);
        }
    }

    public class Motion : Object
    {
    }

    public sealed class AnimationClip : Motion
    {
    }

    public sealed class Animation : Behaviour
    {
        public AnimationClip clip;
        public int plays;

        public bool Play()
        {
            plays++;
            return clip != null;
        }
    }

    public class Animator : Behaviour
    {
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public readonly List<string> triggers = new List<string>();

        public void SetBool(string name, bool value) { bools[name] = value; }
        public void SetTrigger(string name) { triggers.Add(name); }
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying;
        public int emitted;

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Emit(int count) { emitted += count; }
    }

    /// <summary>A scene load: done at the start of the first frame in which activation is allowed.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal Action m_activate;
        bool m_done;

        public bool allowSceneActivation = true;

        public bool isDone { get { return m_done; } }

        /// <summary>Unity stops at 0.9 while activation waits.</summary>
        public float progress { get { return m_done ? 1f : 0.9f; } }

        internal bool TryComplete()
        {
            if (!m_done && allowSceneActivation)
            {
                m_done = true;
                if (m_activate != null)
                {
                    m_activate();
                }
            }
            return m_done;
        }
    }

    /// <summary>Reads file:// URLs (and plain paths); no network.</summary>
    public class WWW : CustomYieldInstruction
    {
        readonly byte[] m_bytes;

        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            m_bytes = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
        }

        public bool isDone { get { return true; } }
        public byte[] bytes { get { return m_bytes; } }
        public override bool keepWaiting { get { return false; } }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On,
        TwoSided,
        ShadowsOnly
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Hands the load to the host (StandIn.SceneLoader) at the start of a frame once activation is allowed.</summary>
    public class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            op.m_activate = () =>
            {
                if (StandIn.SceneLoader != null)
                {
                    StandIn.SceneLoader(sceneName);
                }
            };
            StandIn.s_operations.Add(op);
            return op;
        }
    }
}

namespace UnityEngine.Events
{
    /// <summary>Stand-in: the game imports the namespace and uses nothing from it.</summary>
    public delegate void UnityAction();
}
