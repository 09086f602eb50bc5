// A stand-in for the Unity engine, which can't run here. It holds only the members that the
// game's scripts call, plus the few that the host side needs (Engine.NewScene and Engine.Frame,
// Input.SetMouse, Resources.Register, Animator.AddClip and playing), and runs the scripts for
// real: frames, mouse input, 2D raycasts, deferred destroy, coroutines and animation events.
// Nothing is drawn and no sound is played: a sound and a screenshot are told in plain text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name;
		internal bool destroyed;

		// As in Unity, a destroyed object tests false.
		public static implicit operator bool(Object o) {
			return o != null && !o.destroyed;
		}

		// Deferred to the end of the frame: until then the object is still in the scene.
		public static void Destroy(Object o) {
			Engine.toDestroy.Add((GameObject)o);
		}

		public static Object Instantiate(Object original) {
			GameObject source = (GameObject)original;
			GameObject clone = new GameObject(source.name);
			clone.transform.localPosition = source.transform.localPosition;
			foreach (Component c in source.components) {
				if (!(c is Transform)) {
					clone.Attach(c.Copy());
				}
			}
			foreach (Component c in clone.components.ToArray()) {
				Engine.Send(c, "Awake");
			}
			return clone;
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		public Transform transform { get; private set; }

		public GameObject(string name) {
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Engine.objects.Add(this);
		}

		internal void Attach(Component c) {
			c.gameObject = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			Attach(c);
			Engine.Send(c, "Awake");
			return c;
		}

		public T GetComponent<T>() {
			foreach (Component c in components) {
				if (c is T found) {
					return found;
				}
			}
			return default(T);
		}

		public static GameObject Find(string name) {
			return Engine.objects.FirstOrDefault(o => o.name == name);
		}
	}

	public class Component : Object {
		internal bool started;
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		// A copy for a clone: the prefab's sprites, collider and clips carry over.
		internal Component Copy() {
			return (Component)MemberwiseClone();
		}
	}

	public class MonoBehaviour : Component {
		// Runs to the first yield at once; the rest runs in later frames.
		public void StartCoroutine(IEnumerator routine) {
			Engine.Resume(new Engine.Routine { owner = this, body = routine });
		}
	}

	public class Transform : Component, IEnumerable {
		public Vector3 localPosition;
		Transform parentTransform;
		List<Transform> children = new List<Transform>();

		public Vector3 position {
			get {
				if (parentTransform == null) {
					return localPosition;
				}
				Vector3 p = parentTransform.position;
				return new Vector3(p.x + localPosition.x, p.y + localPosition.y, p.z + localPosition.z);
			}
		}

		public Transform parent {
			get { return parentTransform; }
			set {
				if (parentTransform != null) {
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if (value != null) {
					value.children.Add(this);
				}
			}
		}

		public int childCount { get { return children.Count; } }

		public IEnumerator GetEnumerator() {
			return children.ToArray().GetEnumerator();
		}
	}

	public struct Vector2 {
		public float x;
		public float y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 right { get { return new Vector2(1, 0); } }

		public static implicit operator Vector3(Vector2 v) {
			return new Vector3(v.x, v.y, 0);
		}

		public static implicit operator Vector2(Vector3 v) {
			return new Vector2(v.x, v.y);
		}
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		// As in Unity, two vectors closer than 1e-5 are equal.
		public static bool operator ==(Vector3 a, Vector3 b) {
			float dx = a.x - b.x, dy = a.y - b.y, dz = a.z - b.z;
			return dx * dx + dy * dy + dz * dz < 1e-10f;
		}

		public static bool operator !=(Vector3 a, Vector3 b) {
			return !(a == b);
		}

		public override bool Equals(object other) {
			return other is Vector3 v && this == v;
		}

		public override int GetHashCode() {
			return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode();
		}

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
			float dx = target.x - current.x, dy = target.y - current.y, dz = target.z - current.z;
			float distance = (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
			if (distance <= maxDistanceDelta || distance == 0) {
				return target;
			}
			float f = maxDistanceDelta / distance;
			return new Vector3(current.x + dx * f, current.y + dy * f, current.z + dz * f);
		}
	}

	public static class Mathf {
		public static float Abs(float f) {
			return Math.Abs(f);
		}
	}

	public static class Random {
		static System.Random random = new System.Random();

		// max is excluded.
		public static int Range(int min, int max) {
			return random.Next(min, max);
		}
	}

	public static class Input {
		static bool held;
		static bool heldLastFrame;
		public static Vector3 mousePosition { get; private set; }

		public static bool GetMouseButton(int button) {
			return button == 0 && held;
		}

		// True only in the frame of the press.
		public static bool GetMouseButtonDown(int button) {
			return button == 0 && held && !heldLastFrame;
		}

		// The host side: the left button and the pointer for the next frame.
		public static void SetMouse(bool button, Vector3 position) {
			held = button;
			mousePosition = position;
		}

		internal static void EndFrame() {
			heldLastFrame = held;
		}
	}

	public class Collider2D : Component {
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size;
	}

	public struct RaycastHit2D {
		public Collider2D collider;

		public static implicit operator bool(RaycastHit2D hit) {
			return hit.collider != null;
		}
	}

	public static class Physics2D {
		// The nearest scene object whose BoxCollider2D the segment touches, read from the
		// transforms as they are now.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) {
			RaycastHit2D hit = new RaycastHit2D();
			float nearest = float.MaxValue;
			foreach (GameObject o in Engine.objects) {
				BoxCollider2D box = o.GetComponent<BoxCollider2D>();
				if (box == null) {
					continue;
				}
				Vector3 centre = o.transform.position;
				float enter = 0, leave = distance;
				if (Slab(origin.x, direction.x, centre.x, box.size.x, ref enter, ref leave)
					&& Slab(origin.y, direction.y, centre.y, box.size.y, ref enter, ref leave)
					&& enter < nearest) {
					nearest = enter;
					hit.collider = box;
				}
			}
			return hit;
		}

		static bool Slab(float origin, float direction, float centre, float size, ref float enter, ref float leave) {
			float min = centre - size / 2, max = centre + size / 2;
			if (direction == 0) {
				return origin >= min && origin <= max;
			}
			float a = (min - origin) / direction, b = (max - origin) / direction;
			enter = Math.Max(enter, Math.Min(a, b));
			leave = Math.Min(leave, Math.Max(a, b));
			return enter <= leave;
		}
	}

	// A blank placeholder with a name.
	public class Sprite : Object {
		public Sprite(string name) {
			this.name = name;
		}
	}

	public class SpriteRenderer : Component {
		public Sprite sprite;
	}

	public class Animator : Component {
		class Clip {
			public float length;
			public string eventAtEnd;
		}

		Dictionary<string, Clip> clips = new Dictionary<string, Clip>();
		float ends;

		// The clip now playing, or null.
		public string playing { get; private set; }

		// The host side, for a prefab: the clip that a trigger plays, and the method that an
		// animation event at its end calls on the object's scripts (null for none).
		public void AddClip(string trigger, float length, string eventAtEnd) {
			clips[trigger] = new Clip { length = length, eventAtEnd = eventAtEnd };
		}

		public void SetTrigger(string name) {
			if (clips.ContainsKey(name)) {
				playing = name;
				ends = Engine.time + clips[name].length;
			}
		}

		internal void Tick() {
			if (playing == null || Engine.time < ends) {
				return;
			}
			string call = clips[playing].eventAtEnd;
			playing = null;
			if (call != null) {
				foreach (Component c in gameObject.components.ToArray()) {
					Engine.Send(c, call);
				}
			}
		}
	}

	// A blank placeholder with a name.
	public class AudioClip : Object {
		public AudioClip(string name) {
			this.name = name;
		}
	}

	public class AudioSource : Component {
		// No sound device: the clip's name is printed.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) {
			Console.WriteLine("sound: " + clip.name);
		}
	}

	public static class PlayerPrefs {
		static Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt(string key) {
			int value;
			ints.TryGetValue(key, out value);
			return value;
		}

		public static void SetInt(string key, int value) {
			ints[key] = value;
		}
	}

	public static class Resources {
		static Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static Object Load(string path) {
			Object asset;
			assets.TryGetValue(path, out asset);
			return asset;
		}

		// The host side: makes a GameObject a prefab under path; it leaves the scene.
		public static void Register(string path, GameObject prefab) {
			Engine.objects.Remove(prefab);
			assets[path] = prefab;
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public static class ScreenCapture {
		// The renderer's part: the file gets a plain text picture of what is on screen, each
		// visible sprite's name and position.
		public static void CaptureScreenshot(string filename) {
			List<string> picture = new List<string>();
			foreach (GameObject o in Engine.objects) {
				SpriteRenderer r = o.GetComponent<SpriteRenderer>();
				if (r != null && r.sprite) {
					Vector3 p = o.transform.position;
					picture.Add(string.Format(CultureInfo.InvariantCulture, "{0} at ({1:0.0}, {2:0.0})", r.sprite.name, p.x, p.y));
				}
			}
			File.WriteAllLines(filename, picture);
			Console.WriteLine("screenshot saved to " + Path.GetFullPath(filename));
		}
	}

	// The host side: the scene and its frames.
	public static class Engine {
		internal const float step = 0.02f;
		static int frames;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<GameObject> toDestroy = new List<GameObject>();
		static List<Routine> routines = new List<Routine>();

		internal class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public float due;
		}

		internal static float time { get { return frames * step; } }

		// Destroys all that is in the scene, for a scene to be built anew.
		public static void NewScene() {
			foreach (GameObject o in objects.ToArray()) {
				Remove(o);
			}
			toDestroy.Clear();
			routines.Clear();
			frames = 0;
			Input.SetMouse(false, new Vector3());
			Input.EndFrame();
		}

		// One frame: Start for components not yet started, FixedUpdate, Update, coroutines that
		// are due, animation events, then deferred destroys; then time moves on by one step.
		public static void Frame() {
			foreach (Component c in Live()) {
				if (!c.started) {
					c.started = true;
					Send(c, "Start");
				}
			}
			foreach (string message in new[] { "FixedUpdate", "Update" }) {
				foreach (Component c in Live()) {
					if (c.started) {
						Send(c, message);
					}
				}
			}
			foreach (Routine r in routines.ToArray()) {
				if (time >= r.due) {
					routines.Remove(r);
					Resume(r);
				}
			}
			foreach (Animator a in Live().OfType<Animator>()) {
				a.Tick();
			}
			foreach (GameObject o in toDestroy.ToArray()) {
				Remove(o);
			}
			toDestroy.Clear();
			Input.EndFrame();
			frames++;
		}

		internal static void Resume(Routine r) {
			if (r.owner && r.body.MoveNext()) {
				WaitForSeconds wait = r.body.Current as WaitForSeconds;
				r.due = time + (wait == null ? step : wait.seconds);
				routines.Add(r);
			}
		}

		// Calls a script's message method, private or not, as Unity does.
		internal static void Send(Component c, string method) {
			MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (m != null && !c.destroyed) {
				m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
			}
		}

		static List<Component> Live() {
			return objects.Where(o => !o.destroyed).SelectMany(o => o.components).ToList();
		}

		static void Remove(GameObject o) {
			if (o.destroyed) {
				return;
			}
			foreach (Transform child in o.transform) {
				Remove(child.gameObject);
			}
			o.transform.parent = null;
			o.destroyed = true;
			foreach (Component c in o.components) {
				c.destroyed = true;
			}
			objects.Remove(o);
		}
	}
}
