// Stands in for Unity's engine (UnityEngine): the built-in components and assets that the scripts use.
using System.IO;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;
		public bool isKinematic;
		public float mass = 1;

		public Quaternion rotation { get { return transform.rotation; } }

		public void AddForce(Vector3 force)
		{
			// Changes velocity at once, even on a kinematic body. Unity applies the force during
			// the next physics step and not to kinematic bodies.
			velocity = velocity + force * (Time.fixedDeltaTime / mass);
		}
	}

	// a sphere of the radius the scene gives it
	public class Collider : Component
	{
		public bool isTrigger;
		public float radius = 0.5f;

		internal Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.rigidbody != null) return t.rigidbody;
				return null;
			}
		}
	}

	public class Collision
	{
		public Collider collider;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}

	public class Material
	{
		public Color color = Color.white;
		public Texture mainTexture;

		public void SetTexture(string propertyName, Texture texture) { mainTexture = texture; }
	}

	// plays a clip for the length the scene sets
	public class Animation : Component
	{
		public float length = 1;
		float started = float.NegativeInfinity;

		public bool isPlaying { get { return Time.time - started < length; } }

		public void Play(string clipName) { started = Time.time; }
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;

		public void Play() { Host.Played(clip); }
		public void Play(ulong delay) { Play(); }
		/// <summary>
		/// Stop does nothing and Play ignores its delay here, unlike Unity.
		/// </summary>
		public void Stop() { }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Host.Played(clip); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { Host.Played(clip); }
	}

	public class AudioListener : Component
	{
		public static float volume = 1;
		public static bool pause;
	}

	public class Camera : Component
	{
		public float fieldOfView = 60;
	}

	public class AudioClip : Object { }
	public class Font : Object { }
	public class AssetBundle : Object { }

	public class TextAsset : Object
	{
		public string text;
	}

	public class Texture : Object
	{
		public int width = 1, height = 1;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		// the size a PNG file's header gives
		internal static Texture2D FromPng(byte[] png)
		{
			BinaryReader r = new BinaryReader(new MemoryStream(png, 16, 8));
			return new Texture2D(BigEndian(r.ReadBytes(4)), BigEndian(r.ReadBytes(4)));
		}

		static int BigEndian(byte[] b) { return b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3]; }
	}
}
