// Part of the stand-in for the Unity engine: animation, audio, camera, rendering and physics components and
// assets — no drawing, sound or physics, only the state a script sets and the host can read.
using System;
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
		public float length { get { return clip != null ? clip.length : 0; } }
	}

	/// <summary>Play records the clip's name in Played; isPlaying is true for the clip's length of scaled game time.</summary>
	public class Animation : Behaviour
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
		/// <summary>The clip given under that name; a clip the scene did not give is an empty one (length 0).</summary>
		public AnimationClip GetClip(string name) { AnimationState s = states.Find(x => x.name == name); return s?.clip ?? new AnimationClip(name, 0); }

		public bool Play() { return Play(clip != null ? (states.Find(s => s.clip == clip)?.name ?? clip.name) : ""); }
		public bool Play(string animation)
		{
			Played.Add(animation);
			AnimationState s = states.Find(x => x.name == animation);
			float length = s != null ? s.length : clip != null && clip.name == animation ? clip.length : 0;
			playing = animation;
			playingUntil = Time.exactTime + length;
			return s != null || clip != null && clip.name == animation;
		}
		public bool isPlaying { get { return playing != null && isActiveAndEnabled && Time.exactTime < playingUntil - 1e-5; } }
	}

	public sealed class AudioClip : Object
	{
		public AudioClip() { }
		/// <summary>The length is not kept: nothing plays.</summary>
		public AudioClip(string name, float length) { this.name = name; }
	}

	/// <summary>No sound: Play and Stop do nothing.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float pitch { get; set; } = 1;
		public void Play() { }
		public void Stop() { }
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
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	/// <summary>Keeps its main texture; nothing reads a colour, so SetColor keeps none.</summary>
	public class Material : Object
	{
		public Material(Shader shader) { }
		public Texture mainTexture { get; set; }
		public void SetColor(string name, Color value) { }
	}

	/// <summary>material (like Unity) copies the shared material on first read; setting it sets the renderer's own.</summary>
	public class Renderer : Component
	{
		[SerializeField] Material[] shared = new Material[0];
		[NonSerialized] bool own;
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public Material sharedMaterial { get { return shared.Length > 0 ? shared[0] : null; } set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; } }
		public Material material { get { MakeOwn(); return sharedMaterial; } set { sharedMaterial = value; own = true; } }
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
	}

	public class ParticleSystem : Component
	{
		public void Stop() { }
	}

	/// <summary>No simulation: velocity is a property (a copy of the struct, as in Unity).</summary>
	public class Rigidbody : Component
	{
		[SerializeField] Vector3 motion;
		public Vector3 velocity { get { return motion; } set { motion = value; } }
		public float mass { get; set; } = 1;
		public bool isKinematic { get; set; }
	}

	public class Collider : Component
	{
		public bool isTrigger { get; set; }
	}
	public class BoxCollider : Collider { }
	public class SphereCollider : Collider { }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	/// <summary>No pixels are kept: a texture is its size.</summary>
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>Takes the size of the PNG given (false, and 8x8, when it is not a PNG).</summary>
		public bool LoadImage(byte[] data)
		{
			if (Png.Size(data, out int w, out int h)) { width = w; height = h; return true; }
			width = height = 8;
			return false;
		}
	}

	/// <summary>Only its name (the texture's) is kept.</summary>
	public class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { name = texture != null ? texture.name : "" }; }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object { }
	public class AudioMixerSnapshot : Object
	{
		/// <summary>The snapshot last transitioned to (null at start).</summary>
		public static AudioMixerSnapshot Active { get; internal set; }
		public void TransitionTo(float timeToReach) { Active = this; }
	}
}
