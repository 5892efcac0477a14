// Stand-in for the engine (UnityEngine), written from the game's own calls: log, time, data,
// assets, sound, animation, camera, physics and IMGUI, each done plainly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Print(message?.ToString());
        public static void LogWarning(object message) => Host.Print($"Warning: {message}");
        public static void LogError(object message) => Host.Print($"Error: {message}");
        public static void LogException(Exception e) => Host.Print($"Exception: {e.GetType().Name}: {e.Message}{Environment.NewLine}{e.StackTrace}");
    }

    public static class Time
    {
        /// <summary>
        /// A fixed step set by the host, whereas Unity's deltaTime measures the last frame.
        /// </summary>
        public static float deltaTime => Host.FrameTime;
        public static float time => (float)World.time;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class Application
    {
        /// <summary>From the setting GAME_SAVE_DIR, else a folder under the system's temporary folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_SAVE_DIR") ?? Path.Combine(Path.GetTempPath(), "game-saves");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// IncludeFields writes public fields but also public properties, and skips private
        /// [SerializeField] fields, whereas Unity's JsonUtility writes public and [SerializeField]
        /// fields and no properties.
        /// </summary>
        private static readonly JsonSerializerOptions Options = new() { IncludeFields = true };
        private static readonly JsonSerializerOptions Pretty = new() { IncludeFields = true, WriteIndented = true };

        public static string ToJson(object obj, bool prettyPrint = false) =>
            JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? Pretty : Options);

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, Options);
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Host.Resources.GetValueOrDefault(path) as T;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            Cloner.Init(asset);
            return asset;
        }
    }

    public class Texture2D : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object
    {
        /// <summary>Seconds; the blank placeholder clips hold no sound.</summary>
        public float length { get; }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    /// <summary>A speaker: playing prints the clip's name.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public float spatialBlend;

        public void Play() => PlayOneShot(clip);

        public void PlayOneShot(AudioClip sound)
        {
            if (sound != null) Host.Print($"♪ {sound.name}");
        }

        /// <summary>
        /// An empty body: nothing plays, so there is nothing to stop, whereas Unity's Stop halts
        /// the clip the source is playing.
        /// </summary>
        public void Stop() { }
    }

    public class AnimationEvent
    {
        public string functionName;
        public float time;
    }

    public class AnimationClip : Object
    {
        public AnimationEvent[] events = Array.Empty<AnimationEvent>();
    }

    /// <summary>Keeps its bools; a trigger plays the clip of that name, whose events are sent to this object.</summary>
    public class Animator : Behaviour
    {
        public AnimationClip[] clips = Array.Empty<AnimationClip>();
        [NonSerialized] private readonly Dictionary<string, bool> _bools = new();
        [NonSerialized] private readonly List<(double time, string method)> _due = new();

        public void SetBool(string name, bool value) => _bools[name] = value;

        public void SetTrigger(string name)
        {
            foreach (AnimationEvent e in clips.Where(c => c.name == name).SelectMany(c => c.events))
                _due.Add((World.time + e.time, e.functionName));
        }

        internal void Fire()
        {
            foreach (var due in _due.Where(d => d.time <= World.time + 1e-4).ToList())
            {
                _due.Remove(due);
                gameObject.SendMessage(due.method);
            }
        }
    }

    /// <summary>A perspective projection of the camera's transform onto the screen.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public Vector3 WorldToScreenPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (point - transform.position);
            float h = MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = (float)Screen.width / Screen.height;
            float x = local.x / (local.z * h * aspect), y = local.y / (local.z * h);
            return new Vector3((x + 1) * 0.5f * Screen.width, (y + 1) * 0.5f * Screen.height, local.z);
        }
    }

    public class MeshRenderer : Component
    {
        public RenderingLayerMask renderingLayerMask;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    /// <summary>Falls under gravity while not kinematic, until it rests on the floor (y = 0).</summary>
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 linearVelocity;
        public Vector3 angularVelocity;

        internal void Fall(float dt)
        {
            Vector3 velocity = linearVelocity;
            velocity.y -= 9.81f * dt;
            Vector3 next = transform.position + velocity * dt;
            if (next.y <= 0)
            {
                next.y = 0;
                velocity = Vector3.zero;
            }
            transform.position = next;
            linearVelocity = velocity;
        }
    }

    /// <summary>
    /// Derives from Component, not from Collider as it does in Unity, so the physics queries below
    /// never find it.
    /// </summary>
    public class CharacterController : Component
    {
        public bool enabled { get; set; } = true;

        /// <summary>
        /// Moves by the whole motion through any collider and returns nothing, whereas Unity's Move
        /// stops at colliders and returns CollisionFlags.
        /// </summary>
        public void Move(Vector3 motion)
        {
            if (enabled) transform.position += motion;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    /// <summary>A box around its transform, unturned.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        /// <summary>
        /// The transform's scale is left out as well, which Unity applies to center and size.
        /// </summary>
        internal Vector3 min => transform.position + center - size * 0.5f;
        internal Vector3 max => transform.position + center + size * 0.5f;
    }

    public static class Physics
    {
        private static IEnumerable<BoxCollider> Colliders(int layerMask) =>
            World.Find<BoxCollider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            Colliders(layerMask).Where(c =>
            {
                Vector3 lo = c.min, hi = c.max;
                var closest = new Vector3(Mathf.Clamp(position.x, lo.x, hi.x), Mathf.Clamp(position.y, lo.y, hi.y), Mathf.Clamp(position.z, lo.z, hi.z));
                return (closest - position).sqrMagnitude <= radius * radius;
            }).ToArray<Collider>();

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            Vector3 d = direction.normalized;
            return Colliders(layerMask).Any(c =>
            {
                // Starting near at 0 makes a ray that starts inside a box hit it, whereas Unity's
                // Raycast does not detect a collider its origin lies inside.
                float near = 0, far = maxDistance;
                for (int i = 0; i < 3; i++)
                {
                    if (Mathf.Abs(d[i]) < 1e-6f)
                    {
                        if (origin[i] < c.min[i] || origin[i] > c.max[i]) return false;
                        continue;
                    }
                    float t1 = (c.min[i] - origin[i]) / d[i], t2 = (c.max[i] - origin[i]) / d[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                    if (near > far) return false;
                }
                return true;
            });
        }
    }

    /// <summary>IMGUI: a button answers true on the frame the host clicks its label.</summary>
    public static class GUILayout
    {
        internal static readonly List<string> shown = new();

        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void Label(string text) => shown.Add(text);

        public static bool Button(string text)
        {
            shown.Add($"[{text}]");
            if (World.click != text) return false;
            World.click = null;
            return true;
        }
    }
}
