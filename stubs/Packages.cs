// Stand-in for the engine's modules and packages (AI, Events, SceneManagement, InputSystem,
// SerializedCollections), written from the game's own calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.AI
{
    /// <summary>Walks straight over the floor towards its destination at its speed while not stopped, facing where it walks.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool isStopped;
        public Vector3 velocity;
        public bool hasPath { get; private set; }
        public Vector3 destination { get; private set; }
        public bool pathPending => false;
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, destination) : 0f;

        public bool SetDestination(Vector3 target)
        {
            destination = new Vector3(target.x, transform.position.y, target.z);
            hasPath = true;
            return true;
        }

        public void ResetPath() => hasPath = false;

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            hasPath = false;
            return true;
        }

        internal void Walk(float dt)
        {
            if (!hasPath || isStopped) return;
            Vector3 to = destination - transform.position;
            float distance = to.magnitude;
            if (distance <= speed * dt)
            {
                transform.position = destination;
                velocity = Vector3.zero;
                return;
            }
            velocity = to / distance * speed;
            transform.position += velocity * dt;
            if (Mathf.Abs(to.x) + Mathf.Abs(to.z) > 1e-4f) transform.rotation = Quaternion.LookRotation(new Vector3(to.x, 0, to.z));
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase { }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] private readonly List<UnityAction> _listeners = new();

        public void AddListener(UnityAction call) => _listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in _listeners.ToList()) call();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    using UnityEngine.Events;

    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    /// <summary>A load takes effect at the end of the frame; sceneLoaded comes after the new objects woke.</summary>
    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(int sceneBuildIndex) => World.nextScene = sceneBuildIndex;
        public static Scene GetActiveScene() => new() { buildIndex = World.scene };

        internal static void Loaded(int index) => sceneLoaded?.Invoke(new Scene { buildIndex = index }, LoadSceneMode.Single);
    }
}

namespace UnityEngine.InputSystem
{
    public class KeyControl
    {
        internal bool down, pressed;
        public bool isPressed => down;
        public bool wasPressedThisFrame => pressed;

        internal void Down()
        {
            pressed |= !down;
            down = true;
        }
    }

    /// <summary>Reflects the keys the host holds; a key is 'pressed this frame' on the frame it went down.</summary>
    public class Keyboard
    {
        public static Keyboard current { get; } = new();
        internal readonly Dictionary<string, KeyControl> keys = new();

        internal KeyControl this[string name] => keys.TryGetValue(name, out KeyControl key) ? key : keys[name] = new KeyControl();

        public KeyControl wKey => this["w"];
        public KeyControl aKey => this["a"];
        public KeyControl sKey => this["s"];
        public KeyControl dKey => this["d"];
        public KeyControl eKey => this["e"];
        public KeyControl fKey => this["f"];
        public KeyControl iKey => this["i"];
        public KeyControl oKey => this["o"];
        public KeyControl pKey => this["p"];
        public KeyControl leftShiftKey => this["shift"];
        public KeyControl leftCtrlKey => this["ctrl"];
        public KeyControl digit1Key => this["1"];
        public KeyControl digit2Key => this["2"];
        public KeyControl digit3Key => this["3"];
        public KeyControl digit4Key => this["4"];
        public KeyControl digit5Key => this["5"];

        internal bool anyPressed => keys.Values.Any(k => k.pressed);

        internal void EndFrame()
        {
            foreach (KeyControl key in keys.Values) key.pressed = false;
        }
    }

    public class Vector2Control
    {
        internal Vector2 value;
        public Vector2 ReadValue() => value;
    }

    public class Mouse
    {
        public static Mouse current { get; } = new();
        public Vector2Control delta { get; } = new();
    }

    public class InputValue { }

    /// <summary>Sends On&lt;Action&gt; to its object when a key bound to that action goes down ("any" binds every key).</summary>
    public class PlayerInput : MonoBehaviour
    {
        [NonSerialized] private readonly List<(string action, string key)> _bindings = new();

        public void AddBinding(string action, string key) => _bindings.Add((action, key));

        private void Update()
        {
            foreach (var (action, key) in _bindings)
                if (key == "any" ? Keyboard.current.anyPressed : Keyboard.current[key].pressed)
                    gameObject.SendMessage("On" + action, new InputValue());
        }
    }
}

namespace AYellowpaper.SerializedCollections
{
    [Serializable]
    public class SerializedDictionary<TKey, TValue> : Dictionary<TKey, TValue> { }
}
