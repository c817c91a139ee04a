// Part of the stand-in for the Unity engine: the object model (Object with Unity's "fake null", GameObject,
// Component, Behaviour, Transform, RectTransform).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{

	public class Object
	{
		static int lastId;
		internal int id = ++lastId;
		/// <summary>Set once the object is destroyed: from then on it compares equal to null.</summary>
		internal bool destroyed;
		/// <summary>Set when a Destroy without delay waits for the end of the frame.</summary>
		internal bool dying;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override int GetHashCode() { return id; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && !this; }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		/// <summary>Copy of an asset (not a GameObject or Component), as Instantiate makes it.</summary>
		internal virtual Object CloneAsset() { Object o = (Object)MemberwiseClone(); o.id = ++lastId; o.name = name + "(Clone)"; return o; }

		public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, false, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, true, Tuple.Create(position, rotation)); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }

		static Object Clone(Object original, Transform parent, bool worldSpace, Tuple<Vector3, Quaternion> place)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) return original.CloneAsset();
			var map = new Dictionary<Object, Object>();
			GameObject copy = Serialization.CloneHierarchy(src, map);
			copy.name = src.name + "(Clone)";
			Transform t = copy.transform;
			Vector3 pos = place != null ? place.Item1 : parent == null || worldSpace ? src.transform.position : src.transform.localPosition;
			Quaternion rot = place != null ? place.Item2 : parent == null || worldSpace ? src.transform.rotation : src.transform.localRotation;
			if (parent != null) t.SetParent(parent, false);
			if (place != null || worldSpace || parent == null) { t.position = pos; t.rotation = rot; }
			else { t.localPosition = pos; t.localRotation = rot; }
			Engine.Refresh(copy);
			return map[original];
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		/// <summary>Destroys at the end of the current frame (at once when called between frames), or after t seconds of game time.</summary>
		public static void Destroy(Object obj, float t)
		{
			if ((object)obj == null || obj.destroyed) return;
			if (t <= 0 && !Engine.inFrame) Engine.DestroyNow(obj, true);
			else { if (t <= 0) obj.dying = true; Engine.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(t, 0))); }
		}
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.kept = true;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { foreach (Object o in Engine.FindLive(type)) return o; return null; }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, kept;
		string tagName = "Untagged";

		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool rect)
		{
			this.name = name;
			Transform t = rect ? new RectTransform() : new Transform();
			t.go = this;
			components.Add(t);
			Engine.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)components[0]; } }
		/// <summary>
		/// The stub takes any string as a tag and turns null into "Untagged", unlike Unity, which
		/// throws when the tag is not defined in the project's tag list.
		/// </summary>
		public string tag { get { return tagName; } set { tagName = value ?? "Untagged"; } }
		public bool CompareTag(string tag) { return tagName == tag; }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy) Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract) { Debug.LogError("AddComponent: '" + type + "' is not a component type"); return null; }
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(transform is RectTransform)) transform.ToRect();
				return transform;
			}
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.required != null && GetComponent(r.required) == null) AddComponent(r.required);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			Serialization.Fill(c);
			if (c is MonoBehaviour mb) { Engine.behaviours.Add(mb); Engine.UpdateState(mb); }
			return c;
		}

		public T GetComponent<T>() { foreach (Component c in components) if (c is T t && !c.destroyed) return t; return default(T); }
		public Component GetComponent(Type type) { foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c; return null; }
		public T GetComponentInParent<T>(bool includeInactive) { return (T)(object)GetComponentInParent(typeof(T), includeInactive); }
		public Component GetComponentInParent(Type type, bool includeInactive = false)
		{
			for (Transform t = transform; t != null; t = t.parent)
				if (includeInactive || t.gameObject.activeInHierarchy) { Component c = t.gameObject.GetComponent(type); if (c != null) return c; }
			return null;
		}
		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		/// <summary>Calls the named method (any visibility; with no parameter or one) on every script of this object.</summary>
		public void SendMessage(string methodName, object value)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed && Engine.Send(mb, methodName, value)) received = true;
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>The first active object with this name; "a/b" is a path of names ("/a/b": from a root).</summary>
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			foreach (GameObject go in Engine.LiveObjects())
				if (go.activeInHierarchy && Engine.PathMatches(go, name)) return go;
			return null;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go?.transform; } }
		public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
		public bool CompareTag(string tag) { return go.CompareTag(tag); }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInParent<T>(bool includeInactive = false) { return go.GetComponentInParent<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		/// <summary>Disabling a script sends OnDisable, enabling it OnEnable (when its object is active).</summary>
		public bool enabled
		{
			get { return isEnabled; }
			set { if (isEnabled == value) return; isEnabled = value; if (this is MonoBehaviour mb) Engine.UpdateState(mb); }
		}
		public bool isActiveAndEnabled { get { return isEnabled && go != null && go.activeInHierarchy; } }
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentTransform;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		Vector3 localPos, localScl = Vector3.one;
		Quaternion localRot = Quaternion.identity;

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		/// <summary>World position: the local position plus the parent's world position (no rotation or scale of positions).</summary>
		public Vector3 position
		{
			get { return parentTransform == null ? localPos : parentTransform.position + localPos; }
			set { localPos = parentTransform == null ? value : value - parentTransform.position; }
		}
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Quaternion rotation
		{
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		/// <summary>
		/// This is the product of the local scales up the chain, ignoring rotations; Unity's
		/// lossyScale also takes the parents' rotations into account.
		/// </summary>
		public Vector3 lossyScale { get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); } }

		public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.parentTransform != null) t = t.parentTransform; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index)
		{
			if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
			return children[index];
		}
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentTransform) return;
			for (Transform t = p; t != null; t = t.parentTransform) if (t == this) { Debug.LogError("Cannot make a transform a child of itself or of its own children"); return; }
			bool wasActive = go.activeInHierarchy;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			if (p == null) go.kept = root.go.kept;
			parentTransform?.children.Remove(this);
			parentTransform = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScl = new Vector3(ps.x != 0 ? ws.x / ps.x : ws.x, ps.y != 0 ? ws.y / ps.y : ws.y, ps.z != 0 ? ws.z / ps.z : ws.z);
			}
			if (wasActive != go.activeInHierarchy) Engine.Refresh(go);
		}
		/// <summary>A direct child by name (inactive ones too); "a/b" goes down a path.</summary>
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform found = null;
				foreach (Transform c in t.children) if (c.name == part) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}
		public int GetSiblingIndex() { return parentTransform != null ? parentTransform.children.IndexOf(this) : Engine.Roots().IndexOf(go); }
		public IEnumerator GetEnumerator() { for (int i = 0; i < children.Count; i++) yield return children[i]; }

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) { Vector3 d = worldPosition - position; if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp); }

		/// <summary>Replaces this Transform with a RectTransform (as Unity does when a UI component is added).</summary>
		internal void ToRect()
		{
			var r = new RectTransform { go = go, parentTransform = parentTransform, children = children, localPos = localPos, localRot = localRot, localScl = localScl };
			if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(this)] = r;
			foreach (Transform c in children) c.parentTransform = r;
			go.components[0] = r;
			destroyed = true;
		}
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100, 100);
		/// <summary>Kept as the x and y of localPosition (as if the anchors were at the parent's centre).</summary>
		public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
			set { Vector2 o = value - offsetMin; sizeDelta -= o; anchoredPosition += Vector2.Scale(o, Vector2.one - pivot); }
		}
		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
			set { Vector2 o = value - offsetMax; sizeDelta += o; anchoredPosition += Vector2.Scale(o, pivot); }
		}
	}

	public class UnityException : Exception { public UnityException(string message) : base(message) { } }
}
