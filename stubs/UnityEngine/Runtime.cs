// Stands in for Unity's engine (UnityEngine): the player loop (simulated time, messages, coroutines, plain physics),
// scenes, PlayerPrefs, Resources and the other runtime services, with the Host class that the example and tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		public static float realtimeSinceStartup, time, deltaTime;
		public static float timeScale = 1, fixedDeltaTime = 0.02f;
	}

	public enum RuntimePlatform { LinuxPlayer, Android }

	public static class Application
	{
		public static int targetFrameRate, loadedLevel;
		public static string loadedLevelName, persistentDataPath = Path.GetTempPath();
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

		// the scene changes at the end of the frame
		public static void LoadLevel(int index) { Host.pending = Host.scenes[index]; }
		public static void LoadLevel(string name) { Host.pending = name; }
		public static void OpenURL(string url) { Host.urls.Add(url); }
		public static void Quit() { Host.quit = true; }
	}

	// kept in memory, written to one file on Save, read when the host sets the path
	public static class PlayerPrefs
	{
		static string file;
		public static SortedDictionary<string, string> all = new SortedDictionary<string, string>();

		public static string path
		{
			get { return file; }
			set
			{
				file = value;
				all.Clear();
				if (File.Exists(file))
					foreach (string line in File.ReadAllLines(file))
						all[line.Split('\t')[0]] = line.Substring(line.IndexOf('\t') + 1);
			}
		}

		public static bool HasKey(string key) { return all.ContainsKey(key); }
		public static int GetInt(string key, int defaultValue) { int v; return all.ContainsKey(key) && int.TryParse(all[key], out v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue) { return all.ContainsKey(key) ? all[key] : defaultValue; }
		public static void SetInt(string key, int value) { all[key] = "" + value; }
		public static void SetString(string key, string value) { all[key] = value; }

		public static void Save()
		{
			if (file != null) File.WriteAllLines(file, all.Select(p => p.Key + "\t" + p.Value));
		}
	}

	// the files under the game's Assets/Resources, copied beside the program
	public static class Resources
	{
		static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		/// <summary>
		/// The type is ignored, and the first file of that name comes back whatever its kind, where
		/// Unity returns only an asset of the asked type.
		/// </summary>
		public static Object Load(string path, Type type) { return Load(path); }

		public static Object Load(string path)
		{
			if (loaded.ContainsKey(path)) return loaded[path];
			string dir = Path.GetDirectoryName(Path.Combine(Host.resources, path));
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			if (file == null) return null;
			string ext = Path.GetExtension(file);
			// Only .png, .wav, .ttf and .txt files load here, and any other extension gives null;
			// a .wav gives a new AudioClip that reads nothing from the file, unlike Unity, which
			// loads the sound.
			Object asset = ext == ".png" ? Texture2D.FromPng(File.ReadAllBytes(file))
				: ext == ".wav" ? new AudioClip()
				: ext == ".ttf" ? new Font()
				: ext == ".txt" ? new TextAsset { text = File.ReadAllText(file) } : null;
			if (asset != null) asset.name = Path.GetFileNameWithoutExtension(file);
			return loaded[path] = asset;
		}
	}

	// reads file:// addresses; there is no network here
	public class WWW : IDisposable
	{
		public bool isDone = true;
		public float progress = 1;
		public string error;
		public byte[] bytes;

		public WWW(string url)
		{
			if (!url.StartsWith("file://")) error = "no network: " + url;
			else if (File.Exists(url.Substring(7))) bytes = File.ReadAllBytes(url.Substring(7));
			else error = "not found: " + url;
		}

		public Texture2D texture { get { return bytes == null ? null : Texture2D.FromPng(bytes); } }
		/// <summary>
		/// Gives a new bundle that never reads the downloaded bytes, where Unity builds the bundle
		/// from them.
		/// </summary>
		public AssetBundle assetBundle { get { return bytes == null ? null : new AssetBundle(); } }
		public void Dispose() { }
	}

	public class WaitForSeconds
	{
		internal float until;
		public WaitForSeconds(float seconds) { until = Time.time + seconds; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Gives the machine's name, where Unity gives an identifier meant to differ between
		/// devices.
		/// </summary>
		public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
	}

	// the platform cannot verify the application here
	public static class iPhoneUtils
	{
		public static bool isApplicationGenuineAvailable { get { return false; } }
		public static bool isApplicationGenuine { get { return false; } }
	}

	// the engine's side that the host (example, tests) drives: scenes, frames, input, and what was drawn or played
	public static class Host
	{
		public const float frame = 1f / 30;
		public static Action<string> builder;
		public static List<string> scenes = new List<string>();
		public static string resources = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static List<Drawn> drawn = new List<Drawn>();
		public static List<string> sounds = new List<string>(), urls = new List<string>();
		public static bool quit;
		public static Vector2? click;
		public static KeyCode? key;
		internal static KeyCode? keyBefore;
		public static string typed;
		internal static bool clickTaken;
		internal static string pending;
		internal static List<GameObject> objects = new List<GameObject>();
		static List<Routine> routines = new List<Routine>();
		static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();
		static float fixedTime;
		static int frames;

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator steps;
			public int frame;
		}

		// the objects of the loaded scene
		public static List<GameObject> Objects() { return objects.ToList(); }

		// unloads the scene and builds the named one (the first name given is scene 0)
		public static void Load(string name)
		{
			pending = null;
			foreach (GameObject o in objects)
			{
				o.destroyed = true;
				o.components.ForEach(c => c.destroyed = true);
			}
			objects.Clear();
			routines.Clear();
			touching.Clear();
			if (!scenes.Contains(name)) scenes.Add(name);
			Application.loadedLevel = scenes.IndexOf(name);
			Application.loadedLevelName = name;
			builder(name);
		}

		// one frame of 1/30 s: Start, FixedUpdate and physics, Update, coroutines, OnGUI, then a pending scene change
		public static void Step()
		{
			frames++;
			Time.realtimeSinceStartup += frame;
			// Each step moves time by exactly 1/30 s scaled by timeScale, where Unity measures how
			// long the frame took.
			Time.deltaTime = frame * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour b in Behaviours())
				if (!b.started && b.active)
				{
					b.started = true;
					Send(b, "Start");
				}
			if (Time.timeScale > 0)
			{
				float dt = Time.deltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				for (fixedTime += dt; fixedTime >= Time.fixedDeltaTime - 1e-5f; fixedTime -= Time.fixedDeltaTime)
				{
					Broadcast("FixedUpdate");
					Physics();
				}
				Time.deltaTime = dt;
			}
			Broadcast("Update");
			foreach (Routine r in routines.ToArray())
			{
				object wait = r.steps.Current;
				bool ready = wait is WaitForSeconds ? Time.time >= ((WaitForSeconds)wait).until : !(wait is WWW) || ((WWW)wait).isDone;
				if (r.owner == null || !r.owner.active) routines.Remove(r);
				else if (ready && r.frame != frames) Advance(r);
			}
			drawn.Clear();
			clickTaken = false;
			foreach (MonoBehaviour b in Behaviours())
			{
				GUI.color = Color.white;
				GUI.enabled = true;
				GUI.matrix = Matrix4x4.identity;
				if (b.active) Send(b, "OnGUI");
			}
			click = null;
			keyBefore = key;
			key = null;
			typed = null;
			if (pending != null)
			{
				string name = pending;
				pending = null;
				Load(name);
			}
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
		{
			Routine r = new Routine { owner = owner, steps = steps };
			routines.Add(r);
			Advance(r);
		}

		static void Advance(Routine r)
		{
			r.frame = frames;
			if (!Run(() => r.steps.MoveNext())) routines.Remove(r);
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			return objects.Where(o => o.active).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour b in Behaviours())
				if (b.active) Send(b, message);
		}

		// calls a message by name, public or not, as Unity does; what it throws is logged, as in Unity
		internal static object Send(Component target, string message, params object[] args)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == message && x.GetParameters().Length == args.Length);
				if (m != null) return Run(() => m.Invoke(target, args));
			}
			return null;
		}

		static T Run<T>(Func<T> call)
		{
			try { return call(); }
			catch (Exception e)
			{
				Console.Error.WriteLine(e is TargetInvocationException ? e.InnerException : e);
				return default(T);
			}
		}

		// bodies move by velocity and gravity; overlapping spheres of different bodies get trigger or collision messages
		static void Physics()
		{
			foreach (Rigidbody body in objects.Where(o => o.active).Select(o => o.GetComponent<Rigidbody>()).Where(b => b != null && !b.isKinematic))
			{
				// Bodies never push each other apart, bounce or stop on contact as they do under
				// Unity's solver; a contact only sends messages, and kinematic bodies are not
				// moved.
				if (body.useGravity) body.velocity = body.velocity + Vector3.down * (9.81f * Time.fixedDeltaTime);
				body.transform.position = body.transform.position + body.velocity * Time.fixedDeltaTime;
			}
			Collider[] colliders = objects.Where(o => o.active).Select(o => o.GetComponent<Collider>()).Where(c => c != null).ToArray();
			for (int i = 0; i < colliders.Length; i++)
				for (int j = i + 1; j < colliders.Length; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if (a.attachedRigidbody == b.attachedRigidbody) continue;
					Tuple<Collider, Collider> pair = Tuple.Create(a, b);
					// Every collider is a sphere of its radius around its object's position,
					// whatever its shape or scale.
					bool now = Vector3.Distance(a.transform.position, b.transform.position) < a.radius + b.radius;
					bool trigger = a.isTrigger || b.isTrigger;
					if (now && touching.Add(pair))
					{
						Hit(a, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? (object)b : new Collision { collider = b });
						Hit(b, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? (object)a : new Collision { collider = a });
					}
					else if (!now && touching.Remove(pair) && trigger)
					{
						Hit(a, "OnTriggerExit", b);
						Hit(b, "OnTriggerExit", a);
					}
				}
		}

		// to the collider's object and its body's object
		static void Hit(Collider c, string message, object other)
		{
			foreach (GameObject o in new[] { c.gameObject, c.attachedRigidbody == null ? null : c.attachedRigidbody.gameObject }.Distinct())
				if (o != null && o.active)
					foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToList())
						Send(b, message, other);
		}

		internal static void Played(AudioClip clip)
		{
			if (clip != null && !AudioListener.pause) sounds.Add(clip.name);
		}
	}
}
