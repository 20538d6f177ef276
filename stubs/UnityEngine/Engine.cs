// Stand-in of the Unity engine for running the game's scripts: objects, transforms, the frame loop, input, sound and log lines.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
namespace UnityEngine;

public class Object {
	public string name;
	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
		var map = new Dictionary<object, object>();
		var c = ((GameObject)original).Clone(map);
		foreach (var k in map.Values.OfType<Component>())
			foreach (var f in k.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (f.GetValue(k) is object v && map.TryGetValue(v, out var n)) f.SetValue(k, n);
		c.transform.position = position;
		c.transform.rotation = rotation;
		return c;
	}
	/// <summary>
	/// Only whole GameObjects can be destroyed here; casting a component throws, whereas Unity's
	/// Destroy also removes a single component.
	/// </summary>
	public static void Destroy(Object o) => Engine.dead.Add((GameObject)o);
	public static T[] FindObjectsOfType<T>() => Engine.all.Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<T>()).ToArray();
}

public class GameObject : Object {
	public string tag = "Untagged";
	public Transform transform;
	internal bool on = true;
	internal List<Component> comps = new List<Component>();
	public GameObject(string name) { this.name = name; transform = AddComponent<Transform>(); Engine.all.Add(this); }
	public T AddComponent<T>() where T : Component, new() { var c = new T { gameObject = this }; comps.Add(c); return c; }
	public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
	public bool CompareTag(string t) => tag == t;
	public void SetActive(bool value) => on = value;
	internal bool activeInHierarchy => on && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
	internal GameObject Clone(Dictionary<object, object> map) {
		var c = new GameObject(name) { tag = tag, on = on };
		map[this] = c;
		c.comps.Clear();
		foreach (var k in comps) {
			var n = k.MemberwiseCloneOf();
			n.gameObject = c;
			c.comps.Add(n);
			map[k] = n;
		}
		c.transform = c.GetComponent<Transform>();
		c.transform.p = null;
		c.transform.kids = new List<Transform>();
		foreach (var t in transform.kids) t.gameObject.Clone(map).transform.parent = c.transform;
		return c;
	}
}

public class Component : Object {
	public GameObject gameObject;
	internal bool started;
	public Transform transform => gameObject.transform;
	public T GetComponent<T>() => gameObject.GetComponent<T>();
	public bool CompareTag(string t) => gameObject.CompareTag(t);
	internal Component MemberwiseCloneOf() { var c = (Component)MemberwiseClone(); c.started = false; return c; }
}

public class MonoBehaviour : Component { }
public class Camera : Component { }
public class AudioClip : Object { }
public class Sprite : Object { }

public class AudioSource : Component {
	/// <summary>
	/// This writes the clip's name to the console, where Unity plays the clip at the point.
	/// </summary>
	public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Console.WriteLine("sound: " + clip.name);
}

public static class Debug {
	public static void Log(object message) => Console.WriteLine(message);
}

public class Transform : Component {
	public Vector3 localPosition, localScale = Vector3.one;
	public Quaternion localRotation = Quaternion.identity;
	internal Transform p;
	internal List<Transform> kids = new List<Transform>();
	public Transform parent { get => p; set { p?.kids.Remove(this); p = value; value?.kids.Add(this); } }
	Vector3 pp => p == null ? Vector3.zero : p.position;
	Quaternion pr => p == null ? Quaternion.identity : p.rotation;
	Vector3 ps => p == null ? Vector3.one : p.lossyScale;
	internal Vector3 lossyScale => Vector3.Scale(ps, localScale);
	public Vector3 position {
		get => pp + pr * Vector3.Scale(ps, localPosition);
		set { var v = pr.inverse * (value - pp); localPosition = new Vector3(v.x / ps.x, v.y / ps.y, v.z / ps.z); }
	}
	public Quaternion rotation { get => pr * localRotation; set => localRotation = pr.inverse * value; }
	public Transform FindChild(string name) => kids.Find(t => t.gameObject.name == name);
	public Vector3 TransformDirection(float x, float y, float z) => rotation * new Vector3(x, y, z);
	public void LookAt(Vector3 target) => rotation = Quaternion.LookRotation(target - position);
	public void Rotate(float x, float y, float z) => localRotation = localRotation * Quaternion.AngleAxis(y, Vector3.up)
		* Quaternion.AngleAxis(x, new Vector3(1, 0, 0)) * Quaternion.AngleAxis(z, new Vector3(0, 0, 1));
	public void RotateAround(Vector3 point, Vector3 axis, float angle) {
		var q = Quaternion.AngleAxis(angle, axis);
		position = point + q * (position - point);
		rotation = q * rotation;
	}
	/// <summary>
	/// Only the four x/z rotation entries are filled. The rest stay zero, unlike Unity's matrix,
	/// which also holds the y row, translation, scale and m33 = 1.
	/// </summary>
	public Matrix4x4 localToWorldMatrix { get {
		Vector3 r = rotation * new Vector3(1, 0, 0), f = rotation * new Vector3(0, 0, 1);
		return new Matrix4x4 { m00 = r.x, m02 = f.x, m20 = r.z, m22 = f.z };
	} }
}

public static class Time {
	public static float time, deltaTime, fixedDeltaTime = 0.02f, timeScale = 1;
}

public enum KeyCode { Space, P, L, X, Z }

public static class Input {
	public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
	/// <summary>
	/// This reads the same set as GetKeyDown, and Step clears that set every frame. So a key counts
	/// as held only on the frame it is pressed, unlike Unity, where GetKey stays true while the key
	/// is down.
	/// </summary>
	public static bool GetKey(KeyCode key) => Engine.keys.Contains(key);
	public static float GetAxis(string name) => Engine.axes.GetValueOrDefault(name);
}

public static class Application {
	public static string loadedLevelName { get; private set; }
	public static void LoadLevel(string name) => Engine.next = name;
	internal static void Load(string name) { loadedLevelName = name; Engine.all.Clear(); Physics.contacts.Clear(); Engine.scenes[name](); }
}

// The host's side of the stand-in: scenes by name, a frame at a time, keys and axes.
public static class Engine {
	internal static List<GameObject> all = new List<GameObject>(), dead = new List<GameObject>();
	internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
	internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
	internal static Dictionary<string, float> axes = new Dictionary<string, float>();
	internal static string next;
	static float fixedclock;
	public static void Register(string name, Action build) => scenes[name] = build;
	public static void Load(string name) => Application.Load(name);
	public static void Press(KeyCode key) => keys.Add(key);
	public static void SetAxis(string name, float value) => axes[name] = value;
	public static void Step() {
		Time.deltaTime = 0.02f * Time.timeScale;
		Time.time += Time.deltaTime;
		var bs = Object.FindObjectsOfType<MonoBehaviour>();
		foreach (var b in bs) if (!b.started) { b.started = true; Send(b, "Start"); }
		for (fixedclock += Time.deltaTime; fixedclock >= Time.fixedDeltaTime; fixedclock -= Time.fixedDeltaTime) {
			foreach (var b in bs) Send(b, "FixedUpdate");
			Physics.Step();
		}
		foreach (var b in bs) Send(b, "Update");
		foreach (var b in bs) Send(b, "LateUpdate");
		foreach (var g in dead) { g.transform.parent = null; Remove(g); }
		dead.Clear();
		keys.Clear();
		if (next != null) { Load(next); next = null; }
	}
	static void Remove(GameObject g) { all.Remove(g); g.transform.kids.ForEach(t => Remove(t.gameObject)); }
	internal static void Message(GameObject g, string message, object arg) {
		foreach (var b in g.comps.OfType<MonoBehaviour>().ToArray()) Send(b, message, arg);
	}
	internal static void Send(Component b, string message, object arg = null) {
		if (b.gameObject.activeInHierarchy)
			b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, arg == null ? null : new[] { arg });
	}
}
