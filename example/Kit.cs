// Small helpers the scene builders use to lay out objects as the Unity editor would: named objects
// under a parent, UI parts, buttons wired to a method, animations with their clips.
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Kit
{
	/// <summary>A named object under parent (none for a root), active or not.</summary>
	public static GameObject Obj(string name, Transform parent = null, bool active = true)
	{
		var go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent, false);
		if (!active)
			go.SetActive(false);
		return go;
	}

	public static GameObject Obj(string name, GameObject parent, bool active = true)
	{
		return Obj(name, parent != null ? parent.transform : null, active);
	}

	/// <summary>
	/// A prefab the scripts copy with Instantiate: kept under an inactive holder so the template itself
	/// gets no messages, while its own active flag (which copies take) stays on.
	/// </summary>
	public static GameObject Prefab(string name)
	{
		return Obj(name, Obj(name + " (prefab)", (Transform)null, false));
	}

	/// <summary>A named object holding a component of type T (a UI object gets a RectTransform).</summary>
	public static T Add<T>(string name, GameObject parent, bool active = true) where T : Component
	{
		return Obj(name, parent, active).AddComponent<T>();
	}

	public static Text Label(string name, GameObject parent, string text = "", bool active = true)
	{
		var label = Add<Text>(name, parent, active);
		label.text = text;
		return label;
	}

	public static Image Picture(string name, GameObject parent, bool active = true)
	{
		var image = Add<Image>(name, parent, active);
		image.sprite = Blank(name);
		return image;
	}

	/// <summary>A text whose key AutoLocalizingText turns into the game language.</summary>
	public static Text Localized(Text text, string key)
	{
		text.text = key;
		text.gameObject.AddComponent<AutoLocalizingText>();
		return text;
	}

	/// <summary>A bar drawn by its fill amount.</summary>
	public static Image Bar(string name, GameObject parent, float fill = 1f)
	{
		var image = Picture(name, parent);
		image.type = Image.Type.Filled;
		image.fillAmount = fill;
		return image;
	}

	/// <summary>A button whose onClick is wired, as in the inspector, to the given method.</summary>
	public static Button Button(string name, GameObject parent, UnityAction onClick = null, bool active = true)
	{
		var go = Obj(name, parent, active);
		go.AddComponent<Image>();
		var button = go.AddComponent<Button>();
		if (onClick != null)
			button.onClick.AddListener(onClick);
		return button;
	}

	/// <summary>An Animation with the named clips and their lengths in seconds.</summary>
	public static Animation Anim(GameObject go, params object[] clipsAndLengths)
	{
		var animation = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		for (int i = 0; i + 1 < clipsAndLengths.Length; i += 2)
		{
			var clip = new AnimationClip();
			clip.name = (string)clipsAndLengths[i];
			clip.length = System.Convert.ToSingle(clipsAndLengths[i + 1]);
			animation.AddClip(clip, clip.name);
		}
		return animation;
	}

	/// <summary>Missing art: a blank placeholder sprite with a name.</summary>
	public static Sprite Blank(string name)
	{
		var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
		sprite.name = name;
		return sprite;
	}

	public static Sprite[] Blanks(string name, int count)
	{
		return Named(name, count, () => Blank(name));
	}

	/// <summary>count objects that make gives, named "name 0", "name 1", ... (blank textures, plain materials).</summary>
	public static T[] Named<T>(string name, int count, Func<T> make) where T : UnityEngine.Object
	{
		var items = new T[count];
		for (int i = 0; i < count; i++)
		{
			items[i] = make();
			items[i].name = name + " " + i;
		}
		return items;
	}

	/// <summary>The main camera with its music source and the AudioDisabler that picks one of the four mixer snapshots.</summary>
	public static AudioDisabler MainCamera()
	{
		var camera = Obj("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioSource>();
		var audio = camera.AddComponent<AudioDisabler>();
		audio.MusicGroup = new AudioMixerGroup();
		audio.MusicOnAndSoundsOn = new AudioMixerSnapshot { name = "MusicOnAndSoundsOn" };
		audio.MusicOnAndSoundsOff = new AudioMixerSnapshot { name = "MusicOnAndSoundsOff" };
		audio.MusicOffAndSoundsOn = new AudioMixerSnapshot { name = "MusicOffAndSoundsOn" };
		audio.MusicOffAndSoundsOff = new AudioMixerSnapshot { name = "MusicOffAndSoundsOff" };
		return audio;
	}
}
