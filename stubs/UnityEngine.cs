// Stand-in for the game engine's API (UnityEngine), which can't be had here: a plain engine with only
// the members that the game's scripts call. There is no renderer, no sound device and no input: the
// example does the engine's part through Engine (loading a scene, its first frame) and SendMessage.
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine {

	public class Object {
		public string name;

		// a texture holds no native memory here: nothing to free
		public static void Destroy(Object obj) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class RequireComponent : Attribute {
		public Type type;

		public RequireComponent(Type type) {
			this.type = type;
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public Transform transform {
			get { return gameObject.transform; }
		}

		internal Component Copy() {
			return (Component)MemberwiseClone();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		// runs the routine to its end at once: what it waits for is already there
		public void StartCoroutine(IEnumerator routine) {
			while (routine.MoveNext()) { }
		}

		// each routine ran to its end when started: none is left to stop
		public void StopAllCoroutines() { }
	}

	public class Transform : Component {
		private Transform _parent;
		private List<Transform> children = new List<Transform>();
		public Vector3 localPosition;

		public Transform parent {
			get { return _parent; }
			set {
				if (_parent != null)
					_parent.children.Remove(this);
				_parent = value;
				if (_parent != null)
					_parent.children.Add(this);
			}
		}

		public int childCount {
			get { return children.Count; }
		}

		public Transform GetChild(int index) {
			return children[index];
		}
	}

	public class GameObject : Object {
		internal static List<GameObject> all = new List<GameObject>();
		private List<Component> components = new List<Component>();
		private HashSet<Component> awoken = new HashSet<Component>();
		private HashSet<Component> started = new HashSet<Component>();
		public Transform transform = new Transform();
		public bool activeSelf = true;

		public GameObject(string name) {
			this.name = name;
			transform.gameObject = this;
			components.Add(transform);
			all.Add(this);
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}

		public T GetComponentInChildren<T>() {
			return GetComponentsInChildren<T>().FirstOrDefault();
		}

		// depth first, this object first
		public T[] GetComponentsInChildren<T>() {
			IEnumerable<T> found = components.OfType<T>();
			for (int i = 0; i < transform.childCount; i++)
				found = found.Concat(transform.GetChild(i).gameObject.GetComponentsInChildren<T>());
			return found.ToArray();
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		private Component AddComponent(Type type) {
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (!components.Any(required.type.IsInstanceOfType))
					AddComponent(required.type);
			}
			Component component = (Component)Activator.CreateInstance(type);
			Attach(component);
			return component;
		}

		private void Attach(Component component) {
			component.gameObject = this;
			components.Add(component);
			if (activeSelf)
				Enable(component);
		}

		private void Enable(Component component) {
			if (awoken.Add(component))
				Call(component, "Awake");
			Call(component, "OnEnable");
		}

		public void SetActive(bool value) {
			if (value == activeSelf)
				return;
			activeSelf = value;
			foreach (Component component in components.ToArray()) {
				if (value)
					Enable(component);
				else
					Call(component, "OnDisable");
			}
		}

		/// <summary>
		/// A name that no component has is passed over in silence here, whereas Unity's SendMessage
		/// requires a receiver by default and logs an error.
		/// </summary>
		public void SendMessage(string methodName) {
			foreach (Component component in components.ToArray())
				Call(component, methodName);
		}

		private static void Call(Component component, string methodName) {
			MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (method != null)
				method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
		}

		internal void RunStart() {
			if (!activeSelf)
				return;
			foreach (Component component in components.ToArray()) {
				if (started.Add(component))
					Call(component, "Start");
			}
		}

		// as Instantiate does: the components are copied with their fields
		internal GameObject Clone(Transform parent) {
			GameObject copy = new GameObject(name);
			copy.activeSelf = false;
			copy.transform.parent = parent;
			foreach (Component component in components.Skip(1))
				copy.Attach(component.Copy());
			for (int i = 0; i < transform.childCount; i++)
				transform.GetChild(i).gameObject.Clone(copy.transform);
			copy.SetActive(activeSelf);
			return copy;
		}

		internal void Destroy() {
			// Takes the object out of the scene at once, whereas Unity's Destroy waits until the
			// end of the frame.
			SetActive(false);
			all.Remove(this);
			for (int i = 0; i < transform.childCount; i++)
				transform.GetChild(i).gameObject.Destroy();
		}

		// by name, or by path: "/A/B/C" from a root object, "B/C" under any parent
		public static GameObject Find(string name) {
			// Searches every object, hidden ones too, so the tests can find a screen before it is
			// shown; Unity's GameObject.Find returns only active objects.
			string[] path = name.TrimStart('/').Split('/');
			foreach (GameObject candidate in all) {
				Transform step = candidate.transform;
				int i = path.Length - 1;
				while (i > 0 && step.gameObject.name == path[i] && step.parent != null) {
					step = step.parent;
					i--;
				}
				if (i == 0 && step.gameObject.name == path[0] && (!name.StartsWith("/") || step.parent == null))
					return candidate;
			}
			return null;
		}
	}

	// the engine's host side, which the example drives
	public static class Engine {
		// loading a scene destroys the objects of the one before
		public static void UnloadScene() {
			foreach (GameObject root in GameObject.all.Where(go => go.transform.parent == null).ToArray())
				root.Destroy();
		}

		public static void RunFrame() {
			foreach (GameObject go in GameObject.all.ToArray())
				go.RunStart();
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}
	}

	public static class Time {
		public static float realtimeSinceStartup {
			get { return (float)(DateTime.Now - System.Diagnostics.Process.GetCurrentProcess().StartTime).TotalSeconds; }
		}
	}

	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	public static class Application {
		// the environment variable PERSISTENT_DATA_PATH names another folder; tests set a fresh one
		private static string persistentFolder = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "QuizGame");
		public static string streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		/// <summary>
		/// A settable field here, so tests can cut the network; in Unity it is a read-only
		/// property.
		/// </summary>
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>
		/// Unity's persistentDataPath has no setter; this one takes a folder and creates it on each
		/// read.
		/// </summary>
		public static string persistentDataPath {
			get { return Directory.CreateDirectory(persistentFolder).FullName; }
			set { persistentFolder = value; }
		}

		// the phone's browser
		public static void OpenURL(string url) {
			Console.WriteLine("Application. OpenURL " + url);
		}
	}

	// a phone's screen
	public static class Screen {
		/// <summary>
		/// Fixed at a portrait phone's size; in Unity these read the actual screen.
		/// </summary>
		public static int width = 1080;
		public static int height = 1920;
	}

	public enum TextureFormat { RGB24 }

	public struct Rect {
		/// <summary>
		/// The arguments are dropped, whereas Unity's Rect keeps them; ReadPixels ignores the Rect
		/// anyway.
		/// </summary>
		public Rect(float x, float y, float width, float height) { }
	}

	public class WaitForEndOfFrame { }

	public class Texture2D : Object {
		public int width;
		public int height;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) {
			this.width = width;
			this.height = height;
		}

		// there is no renderer: the screen reads blank
		public void ReadPixels(Rect source, int destX, int destY) { }

		public void Apply() { }

		public byte[] EncodeToPNG() {
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			byte[] header = new byte[13];
			BinaryPrimitives.WriteInt32BigEndian(header, width);
			BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
			header[8] = 8;
			header[9] = 2;
			WriteChunk(png, "IHDR", header);
			MemoryStream rows = new MemoryStream();
			// Every pixel encodes as zero, unlike Unity, which encodes the texture's pixels; each
			// row is a filter byte plus three bytes per pixel, so 1080 by 1920 gives 1920 rows of
			// 3241 bytes.
			using (ZLibStream zlib = new ZLibStream(rows, CompressionLevel.Fastest))
				zlib.Write(new byte[(width * 3 + 1) * height]);
			WriteChunk(png, "IDAT", rows.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static void WriteChunk(Stream png, string type, byte[] data) {
			byte[] chunk = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			uint crc = 0xFFFFFFFF;
			foreach (byte b in chunk) {
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc >> 1) ^ (0xEDB88320 & (0 - (crc & 1)));
			}
			byte[] length = new byte[4];
			byte[] sum = new byte[4];
			BinaryPrimitives.WriteInt32BigEndian(length, data.Length);
			BinaryPrimitives.WriteUInt32BigEndian(sum, ~crc);
			png.Write(length);
			png.Write(chunk);
			png.Write(sum);
		}
	}

	public class WWWForm {
		internal Dictionary<string, object> fields = new Dictionary<string, object>();

		public void AddField(string fieldName, string value) {
			fields[fieldName] = value;
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName) {
			fields[fieldName] = contents;
		}
	}

	// done when made: a path or file:// URL reads the file, an http:// URL makes the request
	public class WWW {
		public bool isDone = true;
		public byte[] bytes = new byte[0];
		public string error;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form) {
			try {
				if (!url.StartsWith("http")) {
					bytes = File.ReadAllBytes(url.StartsWith("file://") ? "/" + url.Substring(7).TrimStart('/') : url);
					return;
				}
				using (HttpClient client = new HttpClient()) {
					HttpResponseMessage response = form == null ? client.GetAsync(url).Result
						: client.PostAsync(url, new FormUrlEncodedContent(form.fields.ToDictionary(f => f.Key, f => (string)f.Value))).Result;
					bytes = response.Content.ReadAsByteArrayAsync().Result;
					if (!response.IsSuccessStatusCode)
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			} catch (Exception e) {
				error = e.GetBaseException().Message;
			}
		}

		public string text {
			get { return Encoding.UTF8.GetString(bytes); }
		}

		// the size from a PNG's header; other data gives the engine's small placeholder
		public Texture2D texture {
			get {
				if (bytes.Length < 24)
					return new Texture2D(8, 8, TextureFormat.RGB24, false);
				return new Texture2D(BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(20)), TextureFormat.RGB24, false);
			}
		}
	}

	// kept in a file in the persistent folder
	public static class PlayerPrefs {
		private static string FilePath {
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		private static Dictionary<string, string> Load() {
			if (!File.Exists(FilePath))
				return new Dictionary<string, string>();
			return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath));
		}

		public static string GetString(string key) {
			string value;
			return Load().TryGetValue(key, out value) ? value : "";
		}

		public static void SetString(string key, string value) {
			Dictionary<string, string> prefs = Load();
			prefs[key] = value;
			File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
		}

		public static int GetInt(string key) {
			string value = GetString(key);
			return value == "" ? 0 : int.Parse(value);
		}

		public static void SetInt(string key, int value) {
			SetString(key, value.ToString());
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		// there is no sound device
		public void PlayOneShot(AudioClip clip) {
			Console.WriteLine("AudioSource. PlayOneShot " + clip.name);
		}
	}
}
