// Part of the stand-in for the Unity engine: animation, audio, camera, rendering and physics components and
// assets — no drawing, sound or physics, only the state a script sets and the host can read.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		public AnimationClip() { }
		public AnimationClip(string name, float length) { this.name = name; this.length = length; }
		/// <summary>Seconds (settable here, for the host).</summary>
		public float length { get; set; }
	}

	[Serializable]
	public sealed class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1;
		public float length { get { return clip != null ? clip.length : 0; } }
	}

	/// <summary>Play records the clip's name in Played; isPlaying is true for the clip's length of scaled game time.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		[SerializeField] List<AnimationState> states = new List<AnimationState>();
		[NonSerialized] string playing;
		[NonSerialized] double playingUntil;
		/// <summary>Every clip name played, in order ("" for Play() without a default clip).</summary>
		[NonSerialized] public List<string> Played = new List<string>();
		public AnimationClip clip { get; set; }

		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { name = newName, clip = clip });
			if (this.clip == null) this.clip = clip;
		}
		public void RemoveClip(string clipName) { states.RemoveAll(s => s.name == clipName); }
		public int GetClipCount() { return states.Count; }
		/// <summary>The clip given under that name; a clip the scene did not give is an empty one (length 0).</summary>
		public AnimationClip GetClip(string name) { AnimationState s = states.Find(x => x.name == name); return s?.clip ?? new AnimationClip(name, 0); }
		public AnimationState this[string name] { get { return states.Find(x => x.name == name); } }
		public IEnumerator GetEnumerator() { return states.GetEnumerator(); }

		public bool Play() { return Play(clip != null ? (states.Find(s => s.clip == clip)?.name ?? clip.name) : ""); }
		public bool Play(string animation)
		{
			Played.Add(animation);
			AnimationState s = states.Find(x => x.name == animation);
			float length = s != null ? s.length / (s.speed != 0 ? Math.Abs(s.speed) : 1) : clip != null && clip.name == animation ? clip.length : 0;
			playing = animation;
			playingUntil = Time.exactTime + length;
			return s != null || clip != null && clip.name == animation;
		}
		public void Stop() { playing = null; }
		public void Stop(string name) { if (playing == name) playing = null; }
		public bool isPlaying { get { return playing != null && isActiveAndEnabled && Time.exactTime < playingUntil - 1e-5; } }
		public bool IsPlaying(string name) { return playing == name && isPlaying; }
	}

	public sealed class AudioClip : Object
	{
		public AudioClip() { }
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
		public float length { get; set; }
	}

	/// <summary>No sound: Play/Stop change isPlaying (true for the clip's length in unscaled time, or until Stop when looping).</summary>
	public class AudioSource : Behaviour
	{
		[NonSerialized] bool playing;
		[NonSerialized] double startedAt;
		/// <summary>How many times Play and PlayOneShot were called.</summary>
		[NonSerialized] public int PlayCount, OneShotCount;
		public AudioClip clip { get; set; }
		public float pitch { get; set; } = 1;
		public float volume { get; set; } = 1;
		public bool mute { get; set; }
		public bool loop { get; set; }
		public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
		public bool isPlaying
		{
			get
			{
				if (!playing || !isActiveAndEnabled) return false;
				if (loop) return true;
				float length = clip != null ? clip.length / Math.Max(Math.Abs(pitch), 0.01f) : 0;
				return Time.realtime < startedAt + length - 1e-5;
			}
		}
		public void Play() { playing = true; startedAt = Time.realtime; PlayCount++; }
		public void Stop() { playing = false; }
		public void PlayOneShot(AudioClip clip) { OneShotCount++; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { OneShotCount++; }
	}

	/// <summary>Camera.main is the first enabled camera on an active object tagged "MainCamera".</summary>
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (Object o in Engine.FindLive(typeof(Camera))) { var c = (Camera)o; if (c.enabled && c.CompareTag("MainCamera")) return c; }
				return null;
			}
		}
		public bool orthographic { get; set; }
		public float depth { get; set; }
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		[SerializeField] List<string> colorNames = new List<string>();
		[SerializeField] List<Color> colorValues = new List<Color>();
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name; shader = source.shader; mainTexture = source.mainTexture;
			colorNames = new List<string>(source.colorNames); colorValues = new List<Color>(source.colorValues);
		}
		public Material() : this((Shader)null) { }
		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetColor(string name, Color value) { int i = colorNames.IndexOf(name); if (i < 0) { colorNames.Add(name); colorValues.Add(value); } else colorValues[i] = value; }
		/// <summary>White for a colour never set.</summary>
		public Color GetColor(string name) { int i = colorNames.IndexOf(name); return i < 0 ? Color.white : colorValues[i]; }
		internal override Object CloneAsset() { return new Material(this) { name = name + "(Clone)" }; }
	}

	/// <summary>material (like Unity) copies the shared material on first read; setting it sets the renderer's own.</summary>
	public class Renderer : Component
	{
		[SerializeField] Material[] shared = new Material[0];
		[NonSerialized] bool own;
		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public Material sharedMaterial { get { return shared.Length > 0 ? shared[0] : null; } set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; } }
		public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = (Material[])(value ?? new Material[0]).Clone(); } }
		public Material material { get { MakeOwn(); return sharedMaterial; } set { sharedMaterial = value; own = true; } }
		public Material[] materials { get { MakeOwn(); return sharedMaterials; } set { sharedMaterials = value; own = true; } }
		void MakeOwn()
		{
			if (own) return;
			own = true;
			for (int i = 0; i < shared.Length; i++) if (shared[i] != null) shared[i] = (Material)shared[i].CloneAsset();
		}
	}
	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		[SerializeField] List<Vector3> points = new List<Vector3>();
		public int positionCount { get { return points.Count; } set { while (points.Count < value) points.Add(Vector3.zero); if (points.Count > value) points.RemoveRange(value, points.Count - value); } }
		public void SetVertexCount(int count) { positionCount = count; }
		public void SetPosition(int index, Vector3 position) { points[index] = position; }
		public Vector3 GetPosition(int index) { return points[index]; }
		public void SetPositions(Vector3[] positions) { for (int i = 0; i < positions.Length && i < points.Count; i++) points[i] = positions[i]; }
		public bool useWorldSpace { get; set; } = true;
		public float startWidth { get; set; } = 1;
		public float endWidth { get; set; } = 1;
	}

	public class ParticleSystem : Component
	{
		[NonSerialized] bool playing;
		public bool isPlaying { get { return playing && gameObject.activeInHierarchy; } }
		public bool isStopped { get { return !playing; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
	}

	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	/// <summary>No simulation: velocity is a property (a copy of the struct, as in Unity); AddForce changes it at once.</summary>
	public class Rigidbody : Component
	{
		[SerializeField] Vector3 m_Velocity, m_AngularVelocity;
		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
		public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; } }
		public float mass { get; set; } = 1;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { m_Velocity += Change(force, mode); }
		Vector3 Change(Vector3 f, ForceMode mode)
		{
			if (isKinematic) return Vector3.zero;
			switch (mode)
			{
				case ForceMode.Force: return f / mass * Time.fixedDeltaTime;
				case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
				case ForceMode.Impulse: return f / mass;
				default: return f;
			}
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(true); } }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}
	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
	}

	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
	}

	/// <summary>No pixels are kept: a texture is its size (EncodeToPNG gives a blank PNG of that size).</summary>
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { this.format = format; }
		public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
		public byte[] EncodeToPNG() { return Png.Blank(width, height); }
		/// <summary>Takes the size of the PNG given (false, and 8x8, when it is not a PNG).</summary>
		public bool LoadImage(byte[] data)
		{
			if (Png.Size(data, out int w, out int h)) { width = w; height = h; return true; }
			width = height = 8;
			return false;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "" };
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{ }
	public class AudioMixerGroup : Object
	{
		public AudioMixer audioMixer { get; set; }
	}
	public class AudioMixerSnapshot : Object
	{
		/// <summary>The snapshot last transitioned to (null at start).</summary>
		public static AudioMixerSnapshot Active { get; internal set; }
		public AudioMixer audioMixer { get; set; }
		public void TransitionTo(float timeToReach) { Active = this; }
	}
}
