// Stand-in for the Unity engine: the members the game's scripts call, with the frame loop, level loading and input its host drives.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		static int lastId;
		int id = ++lastId;
		public string name;

		public int GetInstanceID() => id;
		Object Copy() { var o = (Object)MemberwiseClone(); o.id = ++lastId; return o; }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			var g = (GameObject)original.Copy();
			g.components = g.components.Select(c => { var k = (Component)c.Copy(); k.gameObject = g; return k; }).ToList();
			g.transform = g.GetComponent<Transform>();
			g.transform.position = position;
			g.transform.rotation = rotation;
			g.name += "(Clone)";
			g.active = true;
			g.kept = false;
			GameObject.all.Add(g);
			return g;
		}
		public static void DontDestroyOnLoad(Object target) { (target as GameObject ?? ((Component)target).gameObject).kept = true; }
		public static T[] FindObjectsOfType<T>() => GameObject.all.Where(g => g.active).SelectMany(g => g.components).OfType<T>().ToArray();
	}

	public class GameObject : Object {
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		internal bool kept;
		public string tag = "Untagged";
		public bool active = true;
		public Transform transform;

		public GameObject(string name) { this.name = name; transform = AddComponent<Transform>(); all.Add(this); }
		public T AddComponent<T>() where T : Component, new() { var c = new T { gameObject = this }; components.Add(c); return c; }
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public static GameObject Find(string name) => all.FirstOrDefault(g => g.active && g.name == name);
		public static GameObject FindWithTag(string tag) => all.FirstOrDefault(g => g.active && g.tag == tag);
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}
	public class MonoBehaviour : Component {}
	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation = Quaternion.Euler(0, 0, 0);
	}
	public class Rigidbody : Component { public Vector3 velocity; }
	public class Collision { public GameObject gameObject; }
	public class Collider : Component {
		public bool isTrigger;
		public Vector3 size = new Vector3(1, 1, 1);
		internal bool Overlaps(Vector3 p, Vector3 s) { var q = transform.position; return Math.Abs(p.x - q.x) < (size.x + s.x) / 2 && Math.Abs(p.y - q.y) < (size.y + s.y) / 2; }
	}
	public class Renderer : Component {
		/// <summary>
		/// Unlike Unity, where isVisible reports whether any camera rendered the object, this only
		/// tests the object's position against the main camera's orthographic rectangle, ignoring
		/// its bounds.
		/// </summary>
		public bool isVisible { get { var c = Camera.main; Vector3 p = transform.position, q = c.transform.position; return Math.Abs(p.x - q.x) <= c.orthographicSize * c.aspect && Math.Abs(p.y - q.y) <= c.orthographicSize; } }
	}
	public class Camera : Component {
		public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
		public float orthographicSize = 5, aspect = 16f / 9;
		/// <summary>
		/// Unity converts a screen position to a world ray from the camera; this stub uses the
		/// given position unchanged as the origin, which is why Game puts world positions into
		/// Input.mousePosition.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position) => new Ray { origin = position };
	}
	public struct Ray { public Vector3 origin; }
	public struct RaycastHit { public Transform transform; }
	public static class Physics {
		public static bool Raycast(Ray ray, out RaycastHit hit) {
			// Unlike Unity, which casts along the ray, this returns the first active collider
			// whose box contains the origin in x and y, with no direction, distance or layer.
			hit = new RaycastHit { transform = Object.FindObjectsOfType<Collider>().FirstOrDefault(c => c.Overlaps(ray.origin, Vector3.zero))?.transform };
			return hit.transform != null;
		}
	}

	public struct Vector3 {
		public float x, y, z;
		public static Vector3 zero => new Vector3();
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	}
	public struct Quaternion {
		public float x, y, z, w;
		public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);
		public static Quaternion Euler(float x, float y, float z) {
			double r = Math.PI / 360, cx = Math.Cos(x * r), sx = Math.Sin(x * r), cy = Math.Cos(y * r), sy = Math.Sin(y * r), cz = Math.Cos(z * r), sz = Math.Sin(z * r);
			return new Quaternion { x = (float)(sx * cy * cz + cx * sy * sz), y = (float)(cx * sy * cz - sx * cy * sz), z = (float)(cx * cy * sz - sx * sy * cz), w = (float)(cx * cy * cz + sx * sy * sz) };
		}
		public Vector3 eulerAngles => new Vector3(Degrees(Math.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))), Degrees(Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))), Degrees(Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));
		static float Degrees(double radians) => (float)((radians * 180 / Math.PI + 360) % 360);
	}

	public class AudioClip : Object {}
	public class AudioSource : Component {
		public AudioClip clip;
		public bool loop;
		public void Play() => Console.WriteLine("sound: " + clip.name + (loop ? " (loop)" : ""));
		/// <summary>
		/// An empty body here; Unity's Stop halts playback.
		/// </summary>
		public void Stop() {}
		public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound: " + clip.name);
	}

	public enum KeyCode { UpArrow, DownArrow, LeftArrow, RightArrow, Escape, R }
	public static class Input {
		public static Vector3 mousePosition;
		public static bool mousePressed, mouseHeld;
		public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static bool GetMouseButtonDown(int button) => button == 0 && mousePressed;
		public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
		public static bool GetKey(KeyCode key) => keys.Contains(key);
	}
	public static class Random {
		static System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Application {
		public static Dictionary<string, Action> levels = new Dictionary<string, Action>();
		public static string loadedLevelName;
		public static bool quit;
		static string pending;
		static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static void LoadLevel(string name) { pending = name; }
		public static void Quit() { quit = true; }
		public static void Play(string first) { GameObject.all.Clear(); started.Clear(); quit = false; LoadLevel(first); Frame(); }

		public static void Frame() {
			for (MonoBehaviour[] fresh; (fresh = Object.FindObjectsOfType<MonoBehaviour>().Where(b => !started.Contains(b)).ToArray()).Length > 0; )
				foreach (var b in fresh) { started.Add(b); Send(b, "Start"); }
			foreach (var b in Object.FindObjectsOfType<MonoBehaviour>()) Send(b, "Update");
			var cs = Object.FindObjectsOfType<Collider>();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < cs.Length; i++) for (int j = i + 1; j < cs.Length; j++) {
				Collider a = cs[i], b = cs[j];
				bool was = touching.Contains((a, b));
				if (a.Overlaps(b.transform.position, b.size) != was) {
					if (a.isTrigger || b.isTrigger) Both(a, b, was ? "OnTriggerExit" : "OnTriggerEnter", c => c);
					else if (!was && (a.GetComponent<Rigidbody>() != null || b.GetComponent<Rigidbody>() != null)) Both(a, b, "OnCollisionEnter", c => new Collision { gameObject = c.gameObject });
				}
				if (a.Overlaps(b.transform.position, b.size)) now.Add((a, b));
			}
			touching = now;
			if (pending == null) return;
			GameObject.all.RemoveAll(g => !g.kept);
			loadedLevelName = pending;
			pending = null;
			levels[loadedLevelName]();
		}
		static void Both(Collider a, Collider b, string message, Func<Collider, object> other) {
			foreach (var s in a.gameObject.components.OfType<MonoBehaviour>()) Send(s, message, other(b));
			foreach (var s in b.gameObject.components.OfType<MonoBehaviour>()) Send(s, message, other(a));
		}
		static void Send(MonoBehaviour behaviour, string message, params object[] args) => behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, args);
	}
}
