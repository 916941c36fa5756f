// A plain stand-in for the Unity engine: the members that src/ calls, plus the scene, build settings
// and frame loop that the example needs as the host. No physics, drawing, sound or animation.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        public string name;

        /// <summary>Removes at the end of the frame, or t seconds later; a second call keeps the earlier time.</summary>
        public static void Destroy(GameObject obj, float t = 0f) {
            if (!Engine.destroyAt.TryGetValue(obj, out float at) || Time.time + t < at) {
                Engine.destroyAt[obj] = Time.time + t;
            }
        }

        /// <summary>A copy of a prefab with copies of its components, at that position, in the scene.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.transform.position = position;
            foreach (var c in original.components) {
                var component = (Component)c.MemberwiseClone();
                component.gameObject = copy;
                copy.components.Add(component);
            }
            Engine.scene.Add(copy);
            return copy;
        }
    }

    /// <summary>A new object is outside the scene until the host adds it to Engine.scene.</summary>
    public class GameObject : Object {
        public string tag;
        public Transform transform = new Transform();
        public List<Component> components = new List<Component>();

        public GameObject(string name, params Type[] types) {
            this.name = name;
            foreach (var t in types) {
                var c = (Component)Activator.CreateInstance(t);
                c.gameObject = this;
                components.Add(c);
            }
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SendMessage(string methodName, object value) {
            foreach (var b in components.OfType<MonoBehaviour>()) {
                b.Call(methodName, value);
            }
        }
    }

    public class Component : Object {
        public GameObject gameObject;
        public bool enabled = true;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component {
        internal bool started;

        internal void Call(string methodName, params object[] args) {
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
        }
    }

    public class Transform {
        public Vector3 position;
    }

    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
    }

    public struct Quaternion {
        public static Quaternion identity;
    }

    public class AudioClip : Object { }

    public class AudioSource : Component {
        public void PlayOneShot(AudioClip clip, float volume) => Console.WriteLine("sound: " + clip.name);
    }

    public struct AnimatorStateInfo {
        public float length;
    }

    /// <summary>Plays nothing; every state has a placeholder length of half a second.</summary>
    public class Animator : Component {
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { length = 0.5f };
    }

    public class Renderer : Component { }

    /// <summary>A circle around its object's position.</summary>
    public class Collider2D : Component {
        public float radius;
    }

    public static class Time {
        public static float time;
    }

    public static class Random {
        static System.Random random = new System.Random(1);
        public static float value => (float)random.NextDouble();
        public static float Range(float min, float max) => min + (max - min) * value;
    }

    public static class Mathf {
        public static float Abs(float f) => Math.Abs(f);
        public static float PingPong(float t, float length) => length - Math.Abs(t % (2 * length) - length);
    }

    public static class Input {
        public static bool anyKey;
        public static float horizontal;
        public static float GetAxis(string axisName) => axisName == "Horizontal" ? horizontal : 0f;
    }

    public static class Application {
        public static int targetFrameRate;
    }

    /// <summary>The host's side of the engine: the build settings, the scene and the frame loop.</summary>
    public static class Engine {
        public static Action[] buildSettings;
        public static int sceneIndex;
        public static List<GameObject> scene = new List<GameObject>();
        internal static Dictionary<GameObject, float> destroyAt = new Dictionary<GameObject, float>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>Builds scene n and begins its behaviours at once, so Start runs on load.</summary>
        internal static void Load(int n) {
            scene.Clear();
            destroyAt.Clear();
            touching.Clear();
            sceneIndex = n;
            buildSettings[n]();
            Begin(scene.SelectMany(o => o.components.OfType<MonoBehaviour>()));
        }

        static void Begin(IEnumerable<MonoBehaviour> behaviours) {
            var fresh = behaviours.Where(b => !b.started).ToArray();
            foreach (var b in fresh) {
                b.Call("Awake");
            }
            foreach (var b in fresh) {
                b.started = true;
                b.Call("Start");
            }
        }

        /// <summary>Start, Update, first overlaps, removals, then Time; skips what a load removed.</summary>
        public static void Frame() {
            var objects = scene.ToArray();
            IEnumerable<T> Live<T>() => from o in objects where scene.Contains(o) from c in o.components.OfType<T>() select c;
            Begin(Live<MonoBehaviour>());
            foreach (var b in Live<MonoBehaviour>()) {
                b.Call("Update");
            }
            var colliders = Live<Collider2D>().ToArray();
            for (int i = 0; i < colliders.Length; i++) {
                for (int j = i + 1; j < colliders.Length; j++) {
                    Collider2D a = colliders[i], b = colliders[j];
                    float dx = a.transform.position.x - b.transform.position.x, dy = a.transform.position.y - b.transform.position.y;
                    if (dx * dx + dy * dy >= (a.radius + b.radius) * (a.radius + b.radius)) {
                        touching.Remove((a, b));
                    } else if (touching.Add((a, b))) {
                        a.gameObject.SendMessage("OnTriggerEnter2D", b);
                        b.gameObject.SendMessage("OnTriggerEnter2D", a);
                    }
                }
            }
            foreach (var d in destroyAt.Where(d => d.Value <= Time.time).ToArray()) {
                scene.Remove(d.Key);
                destroyAt.Remove(d.Key);
            }
            Time.time += 1f / 60f;
        }
    }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        public static void LoadScene(int n) => Engine.Load(n);
    }
}
