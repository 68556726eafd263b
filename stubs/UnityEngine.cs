// Stand-in for the Unity engine: only the members that src/ and the example call. The engine,
// its renderer, audio device and physics are not rebuilt; the host (example/) plays the engine's
// part by calling Start, Update, FixedUpdate and OnMouseDown through SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine {
	public class HeaderAttribute : Attribute {
		public HeaderAttribute(string header) { }
	}

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 one { get { return new Vector2(1f, 1f); } }
		public static Vector2 operator *(Vector2 v, float d) { return new Vector2(v.x * d, v.y * d); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public static Vector3 operator *(Vector3 v, float d) { return new Vector3(v.x * d, v.y * d, v.z * d); }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	}

	public struct Rect {
		public float width, height;
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class Random {
		private static readonly System.Random random = new System.Random();

		/// <summary>Both ends included, as Unity's float Range.</summary>
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
	}

	public class Object {
		public virtual string name { get; set; }

		/// <summary>
		/// A deep copy of a GameObject: its components with their field values and its child
		/// transforms, each copy wired to its own new GameObject.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object {
			return (T)(Object)(original as GameObject).Copy();
		}
	}

	public class GameObject : Object {
		/// <summary>Stand-in only: every object of the scene, in the order it was made.</summary>
		public static readonly List<GameObject> liveObjects = new List<GameObject>();

		private readonly List<Component> components = new List<Component>();
		public Transform transform;
		public bool activeSelf = true;

		public GameObject(string name) {
			this.name = name;
			AddComponent<Transform>();
			liveObjects.Add(this);
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) { activeSelf = value; }

		/// <summary>A RectTransform takes the place of the object's Transform, as in a UI object.</summary>
		public T AddComponent<T>() where T : Component, new() {
			return (T)Attach(new T());
		}

		private Component Attach(Component component) {
			component.gameObject = this;
			if (component is Transform) {
				components.Remove(transform);
				transform = (Transform)component;
			}
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component {
			return (T)components.Find(c => c is T);
		}

		public static GameObject Find(string name) {
			return liveObjects.Find(go => go.name == name && go.activeInHierarchy);
		}

		/// <summary>Calls the method, private or public, on each component that has it.</summary>
		public void SendMessage(string methodName, object value = null) {
			foreach (Component component in components.ToArray()) {
				MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
				if (method != null)
					method.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
			}
		}

		internal GameObject Copy() {
			GameObject copy = new GameObject(name);
			copy.activeSelf = activeSelf;
			foreach (Component component in components)
				copy.Attach(component.Copy());
			return copy;
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		internal virtual Component Copy() { return (Component)MemberwiseClone(); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		/// <summary>Runs the routine to its end at once: a WWW is already done, and WaitForSeconds does not wait.</summary>
		public void StartCoroutine(IEnumerator routine) {
			while (routine.MoveNext()) {
				if (routine.Current is IEnumerator inner)
					StartCoroutine(inner);
			}
		}

		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component {
		public Transform parent;
		private List<Transform> children = new List<Transform>();
		public Vector3 localScale = Vector3.one;
		private Vector3 angles;

		/// <summary>z is kept in [0, 360).</summary>
		public Vector3 eulerAngles {
			get { return angles; }
			set { angles = new Vector3(value.x, value.y, ((value.z % 360f) + 360f) % 360f); }
		}

		public void Rotate(Vector3 eulers) { eulerAngles = angles + eulers; }

		public void SetParent(Transform newParent) {
			if (parent != null)
				parent.children.Remove(this);
			parent = newParent;
			newParent.children.Add(this);
		}

		public Transform Find(string childName) { return children.Find(c => c.gameObject.name == childName); }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		internal override Component Copy() {
			Transform copy = (Transform)base.Copy();
			copy.parent = null;
			copy.children = new List<Transform>();
			foreach (Transform child in children)
				child.gameObject.Copy().transform.SetParent(copy);
			return copy;
		}
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta;
		public Vector2 anchoredPosition;
		public Rect rect { get { return new Rect { width = sizeDelta.x, height = sizeDelta.y }; } }
	}

	public static class RectTransformUtility {
		/// <summary>Tests the point against the anchoredPosition + sizeDelta rectangle.</summary>
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) {
			Vector2 min = rect.anchoredPosition;
			return screenPoint.x >= min.x && screenPoint.x <= min.x + rect.sizeDelta.x
				&& screenPoint.y >= min.y && screenPoint.y <= min.y + rect.sizeDelta.y;
		}
	}

	public class Camera : Behaviour {
		public static Camera main;
	}

	public class Sprite : Object { }

	public class TextAsset : Object { }

	public class Light : Behaviour {
		public float intensity = 1f;
	}

	public class ParticleSystem : Component {
		public bool isPlaying;
		public void Play() { isPlaying = true; }
	}

	public enum FFTWindow { BlackmanHarris }

	/// <summary>No audio device: a source only keeps its state, and the host counts its plays.</summary>
	public class AudioSource : Behaviour {
		public float volume = 1f;
		public bool isPlaying;
		/// <summary>Stand-in only: what the scene gives as this source's spectrum, and how often Play was called.</summary>
		public float[] spectrum;
		public int plays;

		public void Play() { isPlaying = true; plays++; }
		public void Stop() { isPlaying = false; }

		/// <summary>The scene's spectrum times the volume while playing, zeros otherwise.</summary>
		public void GetSpectrumData(float[] samples, int channel, FFTWindow window) {
			for (int i = 0; i < samples.Length; i++)
				samples[i] = isPlaying && spectrum != null && i < spectrum.Length ? spectrum[i] * volume : 0f;
		}
	}

	public enum ForceMode2D { Force, Impulse }

	public class Rigidbody2D : Component {
		/// <summary>Degrees a second.</summary>
		public float angularVelocity;
		public float angularDrag;

		public void AddTorque(float torque, ForceMode2D mode) { angularVelocity += torque; }
	}

	public static class Physics2D {
		/// <summary>Below this speed a body sleeps: its angular velocity falls to exactly 0.</summary>
		private const float sleepVelocity = 1f;

		/// <summary>Turns each active body by its angular velocity, then slows it by its drag.</summary>
		public static void Simulate(float step) {
			foreach (GameObject go in GameObject.liveObjects) {
				Rigidbody2D body = go.GetComponent<Rigidbody2D>();
				if (body == null || !go.activeInHierarchy)
					continue;
				go.transform.Rotate(Vector3.forward * (body.angularVelocity * step));
				body.angularVelocity /= 1f + step * body.angularDrag;
				if (Math.Abs(body.angularVelocity) < sleepVelocity)
					body.angularVelocity = 0f;
			}
		}
	}

	public class WaitForSeconds {
		public WaitForSeconds(float seconds) { }
	}

	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	public enum ScreenOrientation { Portrait, LandscapeLeft }

	public static class Screen {
		public static ScreenOrientation orientation;
	}

	public static class Input {
		/// <summary>Set by the host for one frame.</summary>
		public static Vector3 mousePosition;
		public static bool mouseButtonDown;

		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseButtonDown; }
	}

	public static class Application {
		private static string dataPath;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		/// <summary>Stand-in only: set by Quit, so that the host stops.</summary>
		public static bool quitRequested;

		/// <summary>Set by the host; the folder is created.</summary>
		public static string persistentDataPath {
			get { return dataPath; }
			set { dataPath = value; Directory.CreateDirectory(value); }
		}

		public static void Quit() { Debug.Log("Application.Quit"); quitRequested = true; }
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
	}

	/// <summary>Kept in a file of the persistent data folder, so that a later run finds them.</summary>
	public static class PlayerPrefs {
		private static Dictionary<string, string> prefs;
		private static string loadedFrom;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		private static Dictionary<string, string> Prefs {
			get {
				if (loadedFrom != FilePath) {
					loadedFrom = FilePath;
					prefs = new Dictionary<string, string>();
					if (File.Exists(FilePath))
						foreach (string line in File.ReadAllLines(FilePath)) {
							string[] pair = line.Split('\t');
							prefs[pair[0]] = pair[1];
						}
				}
				return prefs;
			}
		}

		private static void Set(string key, string value) {
			Prefs[key] = value;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in prefs)
				lines.Add(pair.Key + "\t" + pair.Value);
			File.WriteAllLines(FilePath, lines);
		}

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static int GetInt(string key) { return HasKey(key) ? int.Parse(prefs[key], CultureInfo.InvariantCulture) : 0; }
		public static float GetFloat(string key) { return HasKey(key) ? float.Parse(prefs[key], CultureInfo.InvariantCulture) : 0f; }
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
	}

	/// <summary>The files that stand in for the service take no form, so its fields are not kept.</summary>
	public class WWWForm {
		public void AddField(string fieldName, string value) { }
	}

	/// <summary>
	/// Done as soon as it is made; the web service's stand-in is files, so a file: URL is read from
	/// disk, and a file that can't be read is the request's error, with an empty text.
	/// </summary>
	public class WWW {
		public readonly string text = string.Empty;
		public readonly string error;

		public WWW(string url, WWWForm form) {
			try {
				text = File.ReadAllText(new Uri(url).LocalPath);
			} catch (IOException e) {
				error = e.Message;
			}
		}
	}
}

namespace UnityEngine.Events {
	public delegate void UnityAction();

	public class UnityEvent {
		private UnityAction listeners;
		public void AddListener(UnityAction call) { listeners += call; }
		public void Invoke() { if (listeners != null) listeners(); }
	}
}

namespace UnityEngine.UI {
	using UnityEngine.Events;

	public class Image : Behaviour {
		public Sprite sprite;
		public Color color = new Color(1f, 1f, 1f, 1f);
	}

	public class Text : Behaviour {
		public string text = string.Empty;
		public Color color = new Color(1f, 1f, 1f, 1f);
	}

	public class Button : Behaviour {
		public bool interactable = true;
		public UnityEvent onClick = new UnityEvent();

		/// <summary>A copied button gets its own empty onClick, so a listener added to one key never fires on another.</summary>
		internal override Component Copy() {
			Button copy = (Button)base.Copy();
			copy.onClick = new UnityEvent();
			return copy;
		}
	}
}
