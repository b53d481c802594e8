// Stand-in for the Unity engine, not the engine itself: just enough of its objects, components
// and frame loop for the game's scripts to run. A host builds the scene and calls Engine.Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        /// <summary>
        /// Destroys at once rather than at the end of the frame; null does nothing.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
            else if (obj is GameObject gameObject)
            {
                GameObject.all.Remove(gameObject);
                gameObject.SetActive(false);
                foreach (Transform child in gameObject.transform.children.ToArray())
                {
                    Destroy(child.gameObject);
                }
                gameObject.transform.SetParent(null);
            }
        }

        /// <summary>
        /// Only a GameObject is accepted here, and a component throws InvalidCastException; Unity
        /// also takes a component and keeps its object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal bool kept;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag changes here; Unity also sends OnEnable or OnDisable to the object's
        /// behaviours.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            T found = activeInHierarchy ? GetComponent<T>() : null;
            foreach (Transform child in transform.children)
            {
                found = found ?? child.gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        public T GetComponentInParent<T>() where T : Component
        {
            T found = activeInHierarchy ? GetComponent<T>() : null;
            return found ?? transform.parent?.gameObject.GetComponentInParent<T>();
        }

        public static GameObject Find(string name)
        {
            // Matches a plain name only; Unity also reads a slash-separated path.
            return all.Find(go => go.activeInHierarchy && go.name == name);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        // Still on its object, and that object active.
        internal bool attached => gameObject.activeInHierarchy && gameObject.components.Contains(this);
    }

    /// <summary>
    /// A plain hierarchy: a child's world position and angles are its parent's plus its own.
    /// </summary>
    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        private Vector3 angles;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get; private set; }

        public Vector3 position
        {
            // Ignores the parent's rotation and scale, which Unity applies to a child's world
            // position.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        // Read back in 0..360, as Unity does.
        public Vector3 localEulerAngles
        {
            get { return angles; }
            set { angles = Wrap(value); }
        }

        public Vector3 eulerAngles
        {
            get { return parent == null ? angles : Wrap(parent.eulerAngles + angles); }
            set { localEulerAngles = parent == null ? value : value - parent.eulerAngles; }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(eulerAngles); }
            set { eulerAngles = value.eulerAngles; }
        }

        /// <summary>
        /// Keeps the world pose.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position;
            Vector3 worldAngles = eulerAngles;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = worldPosition;
            eulerAngles = worldAngles;
        }

        public Transform Find(string childName)
        {
            return children.Find(child => child.gameObject.name == childName);
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        private static Vector3 Wrap(Vector3 angles)
        {
            return new Vector3(Mathf.Repeat(angles.x, 360f), Mathf.Repeat(angles.y, 360f), Mathf.Repeat(angles.z, 360f));
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;
        internal bool awake;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    if (awake && gameObject.activeInHierarchy)
                    {
                        Engine.Send(this, value ? "OnEnable" : "OnDisable");
                    }
                }
            }
        }

        internal bool live => isEnabled && attached;
    }

    public class MonoBehaviour : Behaviour
    {
        // Invokes (by method name) and coroutines, each due at a time of Time.time.
        private List<(string method, IEnumerator routine, float due)> timers = new List<(string, IEnumerator, float)>();
        internal bool started;

        public void Invoke(string methodName, float time)
        {
            timers.Add((methodName, null, Time.time + time));
        }

        public void CancelInvoke(string methodName)
        {
            timers.RemoveAll(timer => timer.method == methodName);
        }

        /// <summary>
        /// Runs the coroutine to its first yield at once.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                // Any yield other than WaitForSeconds waits 0 s here, even a nested IEnumerator;
                // Unity runs a yielded IEnumerator to its end before resuming.
                float wait = routine.Current is WaitForSeconds seconds ? seconds.seconds : 0f;
                timers.Add((null, routine, Time.time + wait));
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            timers.RemoveAll(timer => timer.routine != null && timer.routine == routine);
        }

        public void StopAllCoroutines()
        {
            timers.RemoveAll(timer => timer.routine != null);
        }

        internal void RunDue()
        {
            foreach (var timer in timers.ToArray())
            {
                if (!live)
                {
                    return;
                }
                if (timer.due <= Time.time && timers.Remove(timer))
                {
                    if (timer.routine != null)
                    {
                        StartCoroutine(timer.routine);
                    }
                    else
                    {
                        Engine.Send(this, timer.method);
                    }
                }
            }
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class HideInInspector : Attribute
    {
    }

    /// <summary>
    /// The frame loop that a host drives.
    /// </summary>
    public static class Engine
    {
        private static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Calls a message such as Update by name, private or public, as Unity does.
        /// </summary>
        internal static void Send(object target, string method)
        {
            if (!methods.TryGetValue((target.GetType(), method), out MethodInfo info))
            {
                info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
                methods[(target.GetType(), method)] = info;
            }
            // An exception thrown by the message reaches the caller and stops the frame; Unity
            // logs it and goes on with the other scripts.
            info?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        /// <summary>
        /// One frame of the given real seconds: Awake (so after the host has filled the fields),
        /// OnEnable and Start for new behaviours, then FixedUpdate with the physics step, Update,
        /// the due Invokes and coroutines, and LateUpdate.
        /// </summary>
        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            // Equal to deltaTime here, with no smoothing across frames as Unity applies.
            Time.smoothDeltaTime = Time.deltaTime;
            Time.time += Time.deltaTime;
            ForEach<MonoBehaviour>(true, behaviour =>
            {
                if (!behaviour.awake)
                {
                    behaviour.awake = true;
                    Send(behaviour, "Awake");
                    if (behaviour.enabled)
                    {
                        Send(behaviour, "OnEnable");
                    }
                }
            });
            ForEach<MonoBehaviour>(false, behaviour =>
            {
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            });
            // FixedUpdate and the physics step run exactly once per frame with that frame's
            // deltaTime; Unity runs them at a fixed timestep, zero or more times per frame.
            ForEach<MonoBehaviour>(false, behaviour => Send(behaviour, "FixedUpdate"));
            ForEach<Rigidbody>(true, body => body.Step(Time.deltaTime));
            ForEach<MonoBehaviour>(false, behaviour => Send(behaviour, "Update"));
            ForEach<MonoBehaviour>(false, behaviour => behaviour.RunDue());
            ForEach<MonoBehaviour>(false, behaviour => Send(behaviour, "LateUpdate"));
        }

        // Over the components on active objects: all of them for Awake and the physics, else the enabled ones.
        private static void ForEach<T>(bool evenDisabled, Action<T> action) where T : Component
        {
            foreach (GameObject gameObject in GameObject.all.ToArray())
            {
                foreach (Component component in gameObject.components.ToArray())
                {
                    if (component is T found && component.attached && (evenDisabled || ((Behaviour)component).enabled))
                    {
                        action(found);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Force over mass into velocity, gravity when useGravity, drag, velocity into position;
    /// nothing while kinematic.
    /// </summary>
    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        private Vector3 velocity;
        private Vector3 force;

        public void AddForce(Vector3 force)
        {
            this.force += force;
        }

        internal void Step(float seconds)
        {
            if (!isKinematic)
            {
                velocity += (force / mass + (useGravity ? new Vector3(0f, -9.81f, 0f) : Vector3.zero)) * seconds;
                velocity *= Mathf.Clamp01(1f - drag * seconds);
                transform.position += velocity * seconds;
            }
            force = Vector3.zero;
        }
    }

    public enum RigidbodyConstraints
    {
        None
    }

    /// <summary>
    /// Empty here: no collisions or trigger messages, unlike Unity's collider.
    /// </summary>
    public class BoxCollider : Behaviour
    {
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class Material : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // Stays true until Stop is called; in Unity isPlaying turns false on its own when the
            // clip ends.
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    /// <summary>
    /// Camera.main here is the first active object with a Camera; Unity picks an enabled camera
    /// tagged MainCamera.
    /// </summary>
    public class Camera : Behaviour
    {
        /// <summary>
        /// The first active camera.
        /// </summary>
        public static Camera main => GameObject.all.Find(go => go.activeInHierarchy && go.GetComponent<Camera>() != null)?.GetComponent<Camera>();
    }

    public static class Application
    {
        /// <summary>
        /// No browser here: it prints the address.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("open " + url);
        }
    }

    public static class Handheld
    {
        /// <summary>
        /// No device here: it does nothing.
        /// </summary>
        public static void Vibrate()
        {
        }
    }

    /// <summary>
    /// Kept in memory for the run.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, int> values = new Dictionary<string, int>();

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out int value) ? value : defaultValue;
        }
    }

    public static class Input
    {
        /// <summary>
        /// No mouse on these machines: it answers 0.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            return 0f;
        }
    }
}
