// Stand-in for the Unity engine (UnityEngine), which cannot run here. It holds only the members
// that the game's scripts and the example call, and plays the engine's part: a scene of plain
// objects, Instantiate and delayed Destroy, coroutines, a camera that looks straight down, a ray
// that hits boxes, PlayerPrefs kept in a file, and the frame step (Engine.Step). Nothing is drawn.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static Object Instantiate(Object original)
        {
            GameObject source = (GameObject)original;
            return Engine.Instantiate(source, source.transform.position, source.transform.rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Engine.Instantiate((GameObject)original, position, rotation);
        }

        public static void Destroy(Object obj, float t)
        {
            Engine.DestroyLater((GameObject)obj, t);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        internal Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>
        /// Runs the named IEnumerator method of this script up to its first yield now, then one
        /// step a frame.
        /// </summary>
        public void StartCoroutine(string methodName)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            Engine.StartCoroutine(this, (IEnumerator)method.Invoke(this, null));
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal bool activeSelf = true;
        internal bool inScene;
        internal List<Component> components = new List<Component>();

        /// <summary>
        /// A new object is not in the scene (a prefab) until Engine.Add or Instantiate puts it there.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
        }

        public bool activeInHierarchy { get { return activeSelf && inScene; } }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T)
                {
                    return (T)(object)component;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component component in components)
            {
                if (component is T)
                {
                    found.Add((T)(object)component);
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// Adding a RectTransform replaces the object's Transform, as it does in Unity.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            if (component is Transform)
            {
                components.Remove(transform);
                transform = (Transform)(object)component;
            }
            components.Add(component);
            return component;
        }

        /// <summary>
        /// Finds an active scene object by name.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject obj in Engine.objects)
            {
                if (obj.activeInHierarchy && obj.name == name)
                {
                    return obj;
                }
            }
            return null;
        }
    }

    public class Transform : Component
    {
        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }

        /// <summary>
        /// The screen has no anchors here: the anchored position is the position.
        /// </summary>
        public Vector3 anchoredPosition3D
        {
            get { return position; }
            set { position = value; }
        }

        /// <summary>
        /// Fills the four corners of the scaled rectangle around the position: bottom-left,
        /// top-left, top-right, bottom-right.
        /// </summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            float halfW = sizeDelta.x * localScale.x / 2;
            float halfH = sizeDelta.y * localScale.y / 2;
            Vector3 p = position;
            fourCornersArray[0] = new Vector3(p.x - halfW, p.y - halfH, p.z);
            fourCornersArray[1] = new Vector3(p.x - halfW, p.y + halfH, p.z);
            fourCornersArray[2] = new Vector3(p.x + halfW, p.y + halfH, p.z);
            fourCornersArray[3] = new Vector3(p.x + halfW, p.y - halfH, p.z);
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public void Set(float newX, float newY, float newZ)
        {
            x = newX;
            y = newY;
            z = newZ;
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0f);
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
        public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
        public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
        public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
        public static Color yellow { get { return new Color(1f, 1f, 0f, 1f); } }
        public static Color cyan { get { return new Color(0f, 1f, 1f, 1f); } }
        public static Color magenta { get { return new Color(1f, 0f, 1f, 1f); } }
    }

    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }
    }

    public class Material : Object
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public class Renderer : Component
    {
        public Material material;
        public bool enabled = true;
    }

    /// <summary>
    /// A box collider: a unit cube scaled by the object's localScale, around its position.
    /// </summary>
    public class Collider : Component
    {
    }

    public class ParticleSystem : Component
    {
        public float startSpeed;
        public Color startColor;
    }

    public class AudioSource : Behaviour
    {
        // Every clip lasts one second of frame time.
        private const float ClipLength = 1f;
        private float playingUntil = -1f;

        public bool mute;

        public bool isPlaying { get { return Time.time < playingUntil; } }

        public void Play()
        {
            playingUntil = Time.time + ClipLength;
        }
    }

    public class Canvas : Behaviour
    {
    }

    /// <summary>
    /// The camera looks straight down on the road: screen point (x, y) is world point (x, ., y).
    /// </summary>
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize;

        public static Camera main
        {
            get
            {
                foreach (GameObject obj in Engine.objects)
                {
                    if (obj.activeInHierarchy && obj.tag == "MainCamera")
                    {
                        return obj.GetComponent<Camera>();
                    }
                }
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            return new Ray(new Vector3(pos.x, transform.position.y, pos.y));
        }
    }

    /// <summary>
    /// A ray straight down from its origin.
    /// </summary>
    public struct Ray
    {
        public Vector3 origin;

        public Ray(Vector3 origin)
        {
            this.origin = origin;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>
        /// A downward ray hits the active collider with the highest top whose box holds the ray's x
        /// and z.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            float top = float.MinValue;
            foreach (GameObject obj in Engine.objects)
            {
                Collider collider = obj.GetComponent<Collider>();
                if (!obj.activeInHierarchy || collider == null)
                {
                    continue;
                }
                Vector3 p = obj.transform.position;
                Vector3 s = obj.transform.localScale;
                if (System.Math.Abs(ray.origin.x - p.x) <= s.x / 2 && System.Math.Abs(ray.origin.z - p.z) <= s.z / 2 && p.y + s.y / 2 > top)
                {
                    top = p.y + s.y / 2;
                    hitInfo.collider = collider;
                    hitInfo.point = new Vector3(ray.origin.x, top, ray.origin.z);
                    found = true;
                }
            }
            return found;
        }
    }

    public struct Touch
    {
        public Vector2 position;
    }

    public enum KeyCode
    {
        Escape
    }

    /// <summary>
    /// The fingers and keys are set by the example (or a test) and read by the scripts.
    /// </summary>
    public static class Input
    {
        private static Vector2[] touches = new Vector2[0];
        private static List<KeyCode> keysDown = new List<KeyCode>();

        public static int touchCount { get { return touches.Length; } }

        public static Touch GetTouch(int index)
        {
            Touch touch = new Touch();
            touch.position = touches[index];
            return touch;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        /// <summary>
        /// The fingers that are down, held until changed.
        /// </summary>
        public static void SetTouches(params Vector2[] positions)
        {
            touches = positions;
        }

        /// <summary>
        /// The key is down during the next frame step only.
        /// </summary>
        public static void SetKeyDown(KeyCode key)
        {
            keysDown.Add(key);
        }

        internal static void ClearKeys()
        {
            keysDown.Clear();
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        /// <summary>
        /// An int from min to max, max excluded.
        /// </summary>
        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }
    }

    /// <summary>
    /// Keeps ints, writes them to its file at Save and reads the file back at Load.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, int> values = new Dictionary<string, int>();
        private static string filePath;

        /// <summary>
        /// Sets the file the values are kept in and reads what it holds.
        /// </summary>
        public static void Load(string path)
        {
            filePath = path;
            values.Clear();
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    string[] parts = line.Split('=');
                    values[parts[0]] = int.Parse(parts[1]);
                }
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static void Save()
        {
            if (filePath == null)
            {
                return;
            }
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in values)
            {
                lines.Add(pair.Key + "=" + pair.Value);
            }
            File.WriteAllLines(filePath, lines);
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            System.Console.WriteLine("Handheld: vibrate");
        }
    }

    public enum ScreenOrientation
    {
        Portrait,
        LandscapeLeft
    }

    public static class Screen
    {
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
    }

    public static class Application
    {
        public static bool isQuitting { get; internal set; }

        public static void Quit()
        {
            isQuitting = true;
        }
    }

    public class LocalUser
    {
        /// <summary>
        /// Succeeds only once a social platform (Google Play Games) has been activated.
        /// </summary>
        public void Authenticate(System.Action<bool> callback)
        {
            callback(Social.platformActive);
        }
    }

    /// <summary>
    /// The leaderboards: each board keeps the scores reported to it.
    /// </summary>
    public static class Social
    {
        internal static bool platformActive;

        public static readonly LocalUser localUser = new LocalUser();

        public static readonly Dictionary<string, List<long>> boards = new Dictionary<string, List<long>>();

        public static void ReportScore(long score, string board, System.Action<bool> callback)
        {
            if (!platformActive)
            {
                callback(false);
                return;
            }
            if (!boards.ContainsKey(board))
            {
                boards[board] = new List<long>();
            }
            boards[board].Add(score);
            System.Console.WriteLine("Social: score " + score + " reported to " + board);
            callback(true);
        }

        public static void ShowLeaderboardUI()
        {
            foreach (KeyValuePair<string, List<long>> board in boards)
            {
                List<long> scores = new List<long>(board.Value);
                scores.Sort();
                scores.Reverse();
                System.Console.WriteLine("Leaderboard " + board.Key + ": " + string.Join(", ", scores));
            }
        }
    }

    /// <summary>
    /// The engine's part: the scene, and the frame step that runs the scripts.
    /// </summary>
    public static class Engine
    {
        private static List<KeyValuePair<MonoBehaviour, IEnumerator>> coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
        private static Dictionary<GameObject, float> destroys = new Dictionary<GameObject, float>();
        private static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        /// <summary>
        /// The scene objects, in the order they were added.
        /// </summary>
        public static readonly List<GameObject> objects = new List<GameObject>();

        /// <summary>
        /// Empties the scene and sets the engine's state (time, input, platforms) back to a fresh
        /// start.
        /// </summary>
        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            destroys.Clear();
            Time.time = 0f;
            Time.deltaTime = 0f;
            Input.SetTouches();
            Input.ClearKeys();
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            Application.isQuitting = false;
            Social.platformActive = false;
            Social.boards.Clear();
            UnityEngine.Advertisements.Advertisement.Reset();
        }

        /// <summary>
        /// Puts the object in the scene and runs Awake on its scripts.
        /// </summary>
        public static void Add(GameObject obj)
        {
            obj.inScene = true;
            objects.Add(obj);
            foreach (MonoBehaviour script in obj.GetComponents<MonoBehaviour>())
            {
                Call(script, "Awake");
            }
        }

        /// <summary>
        /// One frame: Start once, then Update, on every enabled script of every active object,
        /// then FixedUpdate; then the coroutines started before this frame step and the due Destroys
        /// happen.
        /// </summary>
        public static void Step(float dt)
        {
            Time.deltaTime = dt;
            Time.time += dt;
            KeyValuePair<MonoBehaviour, IEnumerator>[] running = coroutines.ToArray();

            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            foreach (GameObject obj in objects.ToArray())
            {
                if (!obj.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component component in obj.components)
                {
                    if (component is MonoBehaviour && ((MonoBehaviour)component).enabled)
                    {
                        scripts.Add((MonoBehaviour)component);
                    }
                }
            }
            foreach (MonoBehaviour script in scripts)
            {
                if (!script.started)
                {
                    script.started = true;
                    Call(script, "Start");
                }
            }
            foreach (string step in new[] { "Update", "FixedUpdate" })
            {
                foreach (MonoBehaviour script in scripts)
                {
                    if (script.gameObject.activeInHierarchy)
                    {
                        Call(script, step);
                    }
                }
            }

            foreach (KeyValuePair<MonoBehaviour, IEnumerator> routine in running)
            {
                if (!routine.Key.gameObject.activeInHierarchy || !routine.Value.MoveNext())
                {
                    coroutines.Remove(routine);
                }
            }

            foreach (KeyValuePair<GameObject, float> due in new List<KeyValuePair<GameObject, float>>(destroys))
            {
                if (Time.time >= due.Value)
                {
                    destroys.Remove(due.Key);
                    due.Key.inScene = false;
                    objects.Remove(due.Key);
                }
            }
            Input.ClearKeys();
        }

        internal static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = new GameObject(original.name + "(Clone)");
            clone.tag = original.tag;
            clone.activeSelf = original.activeSelf;
            clone.components.Clear();
            foreach (Component component in original.components)
            {
                Component copy = component.Copy();
                copy.gameObject = clone;
                if (copy is Transform)
                {
                    clone.transform = (Transform)copy;
                }
                if (copy is MonoBehaviour)
                {
                    ((MonoBehaviour)copy).started = false;
                }
                clone.components.Add(copy);
            }
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            Add(clone);
            return clone;
        }

        internal static void DestroyLater(GameObject obj, float t)
        {
            destroys[obj] = Time.time + t;
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                coroutines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(owner, routine));
            }
        }

        private static void Call(MonoBehaviour script, string name)
        {
            string key = script.GetType().FullName + "." + name;
            MethodInfo method;
            if (!methods.TryGetValue(key, out method))
            {
                method = script.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
                methods[key] = method;
            }
            if (method != null)
            {
                method.Invoke(script, null);
            }
        }
    }
}
