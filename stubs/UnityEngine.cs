// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement), not Unity itself: a plain
// scene and frame loop with only the members that the scripts call. Engine is the host's part: Clear, Frame, objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		public static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Routine> routines = new List<Routine>();
		class Routine { public MonoBehaviour owner; public IEnumerator it; public int frame; public float until; }
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>Empties the scene and resets the engine, with level (a name of Application.levels) loaded.</summary>
		public static void Clear(string level) {
			objects.Clear();
			routines.Clear();
			Time.timeScale = 1;
			Time.time = Time.deltaTime = 0;
			Time.frameCount = 0;
			AudioListener.pause = false;
			PlayerPrefs.ints.Clear();
			Application.loadedLevel = Array.IndexOf(Application.levels, level);
			Application.levelAsked = Application.urlOpened = null;
			TouchControlsKit.InputManager.pressed.Clear();
			Sdk.ready.Clear();
			Sdk.calls.Clear();
		}

		/// <summary>Runs one frame of the given seconds: behaviours, then coroutines, then due destroys.</summary>
		public static void Frame(float seconds) {
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.frameCount++;
			foreach (var o in objects.ToArray())
				foreach (var b in o.components.OfType<Behaviour>().ToArray()) {
					if (!o.activeSelf || !b.enabled) { b.alive = false; continue; }
					// OnEnable and Start run only here, in a behaviour's first frame while active,
					// so AddComponent and SetActive(true) call nothing at once and Awake and
					// OnDisable are never called, unlike Unity, which calls Awake and OnEnable as
					// soon as a component or object becomes active.
					if (!b.alive) { b.alive = true; Call(b, "OnEnable"); }
					if (!b.started) { b.started = true; Call(b, "Start"); }
					Call(b, "Update");
					// FixedUpdate runs once after each Update while timeScale is above zero,
					// unlike Unity, which runs it on a fixed timestep, zero or more times a frame.
					if (Time.timeScale > 0) Call(b, "FixedUpdate");
				}
			foreach (var r in routines.ToArray())
				if (!r.owner.gameObject.activeSelf || r.owner.gameObject.destroyed) routines.Remove(r);
				else if (r.frame < Time.frameCount && Time.time >= r.until) Step(r);
			foreach (var o in objects.ToArray())
				if (o.destroyAt <= Time.time) {
					objects.Remove(o);
					o.destroyed = true;
					o.components.ForEach(c => c.destroyed = true);
				}
		}

		internal static void Start(MonoBehaviour owner, IEnumerator it) {
			var r = new Routine { owner = owner, it = it };
			routines.Add(r);
			Step(r);
		}

		static void Step(Routine r) {
			if (!r.it.MoveNext()) { routines.Remove(r); return; }
			r.frame = Time.frameCount;
			r.until = r.it.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
		}

		internal static object Call(Component c, string name, object arg = null) {
			var m = c.GetType().GetMethod(name, Any);
			return m == null ? null : m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
		}
	}

	public class Object {
		public string name;
		internal bool destroyed;
		public static implicit operator bool(Object o) => o != null && !o.destroyed;
		public static void Destroy(GameObject obj, float t = 0) => obj.destroyAt = Math.Min(obj.destroyAt, Time.time + t);

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			var o = (GameObject)original;
			var copy = new GameObject(o.name + "(Clone)") { tag = o.tag, activeSelf = o.activeSelf };
			copy.components.Clear();
			foreach (var c in o.components) {
				// Components are copied field by field, so their references to other objects still
				// point at the original's, unlike Unity, which points references within the copied
				// object at the copy.
				var k = (Component)c.MemberwiseClone();
				k.gameObject = copy;
				if (k is Behaviour b) b.alive = b.started = false;
				copy.components.Add(k);
			}
			copy.transform = copy.GetComponent<Transform>();
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal float destroyAt = float.PositiveInfinity;
		public string tag = "Untagged";
		public bool activeSelf { get; internal set; } = true;
		public Transform transform { get; internal set; }

		public GameObject(string name = "GameObject") {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public T AddComponent<T>() where T : Component, new() => (T)Add(typeof(T));

		Component Add(Type type) {
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!components.Any(r.type.IsInstanceOfType)) Add(r.type);
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
		public void SetActive(bool value) => activeSelf = value;
		public static GameObject FindWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeSelf);

		public void SendMessage(string methodName, object value = null) {
			// A message that no component has a method for is dropped silently, unlike Unity,
			// which logs an error by default.
			foreach (var c in components.ToArray()) Engine.Call(c, methodName, value);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
	}

	public class Behaviour : Component {
		public bool enabled = true;
		internal bool alive, started;
	}

	public class MonoBehaviour : Behaviour {
		public void StartCoroutine(IEnumerator routine) => Engine.Start(this, routine);
		public void StartCoroutine(string methodName) => Engine.Start(this, (IEnumerator)Engine.Call(this, methodName));
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public void Rotate(Vector3 axis, float angle) => rotation = rotation * Quaternion.AngleAxis(angle, axis);
		public void Translate(Vector3 translation) => position = position + rotation * translation;
		public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 back => new Vector3(0, 0, -1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public float magnitude => MathF.Sqrt(Dot(this, this));
		public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : this;
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
			float d = Distance(current, target);
			return d <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / d);
		}

		public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
	}

	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public static Quaternion AngleAxis(float angle, Vector3 axis) {
			var a = axis.normalized * MathF.Sin(angle * MathF.PI / 360);
			return new Quaternion(a.x, a.y, a.z, MathF.Cos(angle * MathF.PI / 360));
		}

		/// <summary>Yaw about up, then pitch about right: forward turned to face the direction.</summary>
		public static Quaternion LookRotation(Vector3 forward) =>
			AngleAxis(MathF.Atan2(forward.x, forward.z) * 180 / MathF.PI, Vector3.up)
			* AngleAxis(-MathF.Atan2(forward.y, MathF.Sqrt(forward.x * forward.x + forward.z * forward.z)) * 180 / MathF.PI, Vector3.right);

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v) {
			var u = new Vector3(q.x, q.y, q.z);
			var t = 2 * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color red => new Color(1, 0, 0, 1);
	}

	public static class Time {
		public static float timeScale = 1;
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Application {
		/// <summary>The build list of level names, as build settings give it; the host sets it.</summary>
		public static string[] levels = new string[0];
		public static int targetFrameRate;
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName => levels[loadedLevel];
		/// <summary>The name of the level last asked for, and the address last opened.</summary>
		public static string levelAsked { get; internal set; }
		public static string urlOpened { get; internal set; }
		/// <summary>
		/// Only the name is recorded: no scene loads and loadedLevel stays the same, unlike Unity,
		/// which loads the level.
		/// </summary>
		public static void LoadLevel(int index) => levelAsked = levels[index];
		public static void LoadLevel(string name) => levelAsked = name;
		public static void OpenURL(string url) => urlOpened = url;
	}

	public static class PlayerPrefs {
		/// <summary>
		/// Values are kept in memory only, and Engine.Clear empties them, unlike Unity, which saves
		/// them between runs.
		/// </summary>
		internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		public static void SetInt(string key, int value) => ints[key] = value;
		public static int GetInt(string key) => ints.TryGetValue(key, out int value) ? value : 0;
	}

	public static class AudioListener {
		public static bool pause;
	}

	public static class Debug {
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public class Renderer : Behaviour { }

	public class Light : Behaviour { }

	public class ParticleSystem : Behaviour {
		public float duration = 1;
		float played;
		void OnEnable() => played = Time.time;
		/// <summary>
		/// withChildren is ignored and no particles exist: the system counts as alive for duration
		/// seconds after its last OnEnable, unlike Unity, which checks its live particles.
		/// </summary>
		public bool IsAlive(bool withChildren) => Time.time - played < duration;
	}

	public class Animator : Behaviour {
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public void SetBool(string name, bool value) => bools[name] = value;
		public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
	}

	/// <summary>Moves its object straight to its destination at its speed each frame, to stoppingDistance.</summary>
	public class NavMeshAgent : Behaviour {
		public float speed = 3.5f, stoppingDistance;
		public bool updateRotation = true;
		Vector3? target;
		public Vector3 destination { get => target ?? transform.position; set => target = value; }
		public float remainingDistance => Vector3.Distance(transform.position, destination);
		public bool SetDestination(Vector3 position) { destination = position; return true; }

		/// <summary>
		/// The agent moves at full speed from its first frame and never turns its object, whatever
		/// updateRotation says, unlike Unity's agent.
		/// </summary>
		void Update() {
			float step = Math.Min(speed * Time.deltaTime, remainingDistance - stoppingDistance);
			if (step > 0) transform.position = Vector3.MoveTowards(transform.position, destination, step);
		}
	}

	/// <summary>A sphere of radius round its object, for Physics.Raycast.</summary>
	public class Collider : Component {
		public float radius = 0.5f;
	}

	public class Collision { }

	public struct RaycastHit {
		public Collider collider;
	}

	public static class Physics {
		/// <summary>The nearest collider in front of origin that the ray meets; one the ray starts inside is missed.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) {
			hitInfo = default;
			float nearest = float.PositiveInfinity;
			var d = direction.normalized;
			foreach (var c in Engine.objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<Collider>())) {
				var to = c.transform.position - origin;
				float along = Vector3.Dot(to, d);
				float distance = along - MathF.Sqrt(c.radius * c.radius - Vector3.Dot(to, to) + along * along);
				if (distance >= 0 && distance < nearest) { nearest = distance; hitInfo.collider = c; }
			}
			return hitInfo.collider != null;
		}
	}

	public class WaitForSeconds {
		public readonly float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public class RequireComponent : Attribute {
		public readonly Type type;
		public RequireComponent(Type type) => this.type = type;
	}

	public class HideInInspector : Attribute { }
}

namespace UnityEngine.UI {
	public class Image : Behaviour {
		float fill = 1;
		public float fillAmount { get => fill; set => fill = Math.Clamp(value, 0, 1); }
	}

	public class Text : Behaviour {
		public string text;
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		public static void LoadScene(int sceneBuildIndex) => Application.LoadLevel(sceneBuildIndex);
	}
}
