// Stand-in for the Unity engine, which can't be had here: only the members that the scripts in src/ and the
// example host call. It renders nothing and simulates no physics: the host moves things, gives colliders their
// boxes and delivers collisions and triggers with SendMessage; SceneManager.Frame runs one engine frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        // Copies a GameObject with its components (not its children) into the scene.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var source = (GameObject)original;
            var copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
            copy.SetActive(source.activeSelf);
            foreach (var component in source.components.Skip(1))
            {
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        // As in the engine, the object goes at the end of the frame.
        public static void Destroy(Object obj) => SceneManager.doomed.Add((GameObject)obj);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            SceneManager.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            // Unity calls Awake and OnEnable at once on a new component of an active object; this
            // stub calls nothing here, and Start waits for the next SceneManager.Frame.
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Any string is accepted as a tag in this stub, and a tag that is not defined gives null,
        /// unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => SceneManager.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        // Calls the method of that name, public or private, on each behaviour of an active object.
        public void SendMessage(string methodName, object value = null)
        {
            // A method that no behaviour has is skipped silently here, while Unity's SendMessage
            // logs an error when it finds no receiver.
            if (!destroyed && activeInHierarchy)
                foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
                    behaviour.Call(methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            SceneManager.timers.Add((this, methodName, Time.time + time, repeatRate));

        internal void Call(string methodName, object value = null)
        {
            var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
        }
    }

    // Positions and angles are in the world; a parent only orders children and hides them.
    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 eulerAngles;
        readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public Vector3 localEulerAngles { get => eulerAngles; set => eulerAngles = value; }
        public Quaternion rotation { get => new Quaternion { euler = eulerAngles }; set => eulerAngles = value.euler; }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        // Moves along the object's own axes: the engine turns by z, then x, then y.
        public void Translate(Vector3 translation)
        {
            (translation.x, translation.y) = Turn(translation.x, translation.y, eulerAngles.z);
            (translation.y, translation.z) = Turn(translation.y, translation.z, eulerAngles.x);
            (translation.z, translation.x) = Turn(translation.z, translation.x, eulerAngles.y);
            position += translation;
        }

        static (float, float) Turn(float a, float b, float degrees)
        {
            float sin = MathF.Sin(degrees * MathF.PI / 180), cos = MathF.Cos(degrees * MathF.PI / 180);
            return (a * cos - b * sin, a * sin + b * cos);
        }

        public void LookAt(Transform target)
        {
            var d = target.position - position;
            eulerAngles = new Vector3(-MathF.Atan2(d.y, MathF.Sqrt(d.x * d.x + d.z * d.z)), MathF.Atan2(d.x, d.z), 0) * (180 / MathF.PI);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => default;
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float this[int index] => index == 0 ? x : index == 1 ? y : z;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => a + -b;
        public static Vector3 operator -(Vector3 a) => a * -1;
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
    }

    public struct Vector2
    {
        public float x, y;
    }

    // A rotation, kept as its euler angles: nothing here reads its components.
    public struct Quaternion
    {
        internal Vector3 euler;
    }

    public struct Color
    {
        public float r, g, b, a;
        public static readonly Color green = new Color { g = 1, a = 1 }, yellow = new Color { r = 1, g = 0.92f, b = 0.016f, a = 1 };
        public static readonly Color red = new Color { r = 1, a = 1 }, black = new Color { a = 1 };
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);

        // Goes the short way round.
        public static float LerpAngle(float a, float b, float t)
        {
            float delta = ((b - a) % 360 + 360) % 360;
            return Lerp(a, a + (delta > 180 ? delta - 360 : delta), t);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static string loadedLevelName = "";
        /// <summary>
        /// Nothing is loaded in this stub: the operation only keeps the index, while Unity starts
        /// loading that scene.
        /// </summary>
        public static AsyncOperation LoadLevelAsync(int index) => new AsyncOperation { buildIndex = index };
    }

    public class AsyncOperation
    {
        public int buildIndex { get; internal set; }
    }

    // A box in the world, given by the host; one of size zero is never hit by a ray.
    public class Collider : Component
    {
        public Vector3 center, size;
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        // The nearest collider that the ray enters; one it starts inside is not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float nearest = float.MaxValue;
            foreach (var c in SceneManager.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => !c.size.Equals(Vector3.zero)))
            {
                float enter = float.MinValue, exit = float.MaxValue;
                for (int i = 0; i < 3; i++)
                {
                    float low = c.center[i] - c.size[i] / 2 - origin[i], high = low + c.size[i];
                    if (direction[i] == 0)
                    {
                        if (low > 0 || high < 0)
                            exit = -1;
                        continue;
                    }
                    enter = Math.Max(enter, Math.Min(low / direction[i], high / direction[i]));
                    exit = Math.Min(exit, Math.Max(low / direction[i], high / direction[i]));
                }
                if (enter >= 0 && enter <= exit && enter < nearest)
                {
                    nearest = enter;
                    hitInfo.collider = c;
                }
            }
            return hitInfo.collider != null;
        }
    }

    public struct ContactPoint
    {
        public Collider thisCollider;
    }

    // The other collider, and one contact for each collider of the receiver that touches it.
    public class Collision : IEnumerable
    {
        public readonly Collider collider;
        readonly ContactPoint[] contacts;

        public Collision(Collider collider, params Collider[] touching)
        {
            this.collider = collider;
            contacts = touching.Select(c => new ContactPoint { thisCollider = c }).ToArray();
        }

        public GameObject gameObject => collider.gameObject;
        public IEnumerator GetEnumerator() => contacts.GetEnumerator();
    }

    public enum RigidbodyConstraints { None, FreezePositionY }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Nothing reads these in this stub: velocity never moves the object and gravity never
        /// pulls it, unlike Unity, whose physics step does both.
        /// </summary>
        public Vector3 velocity;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
    }

    public class Animator : Component
    {
        public float speed = 1;
    }

    public class Animation : Component { }

    public class AnimationClip : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public bool mute;
        public float pitch = 1;
        public bool isPlaying { get; private set; }
        public readonly List<AudioClip> played = new List<AudioClip>();

        /// <summary>
        /// Once set, isPlaying stays true for good in this stub, whereas Unity clears it when
        /// playback ends; PlayOneShot makes no sound here and only records the clip.
        /// </summary>
        public void Play() => isPlaying = true;
        public void PlayOneShot(AudioClip clip) => played.Add(clip);
    }

    public class Camera : Component { }

    public class Canvas : Component
    {
        public Camera worldCamera;
    }

    public class HideInInspector : Attribute { }
}

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        public float value;
    }

    public class Text : Component
    {
        public string text;
        public Color color;
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }
}

namespace UnityEngine.SceneManagement
{
    // The stand-in's one scene: its objects, the Invoke calls waiting, and the engine's frame.
    public static class SceneManager
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour owner, string method, float at, float every)> timers = new List<(MonoBehaviour, string, float, float)>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();

        public static void Clear()
        {
            objects.Clear();
            timers.Clear();
            doomed.Clear();
            Time.time = 0;
        }

        // Start once before a behaviour's first Update, then the Invoke calls that are due, then Update.
        public static void Frame(float deltaTime)
        {
            // Unlike a Unity frame, this one runs no Awake, FixedUpdate, LateUpdate or physics
            // step.
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            var behaviours = objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var behaviour in behaviours.Where(b => !b.started && b.gameObject.activeInHierarchy))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (var timer in timers.Where(t => t.at <= Time.time).ToList())
            {
                timers.Remove(timer);
                if (!timer.owner)
                    continue;
                if (timer.every > 0)
                    timers.Add((timer.owner, timer.method, timer.at + timer.every, timer.every));
                timer.owner.Call(timer.method);
            }
            foreach (var behaviour in behaviours.Where(b => b.started && b.gameObject.activeInHierarchy))
                behaviour.Call("Update");
            foreach (var gameObject in doomed)
            {
                objects.Remove(gameObject);
                gameObject.destroyed = true;
                gameObject.components.ForEach(c => c.destroyed = true);
            }
            doomed.Clear();
        }
    }
}
