// Part of the stand-in for the Unity engine: what Unity's serializer does for scripts — the serialized fields
// of a new component are never null, and Instantiate copies them (references inside the copy remapped).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;
#pragma warning disable SYSLIB0050 // FieldInfo.IsNotSerialized: [NonSerialized] is how scripts opt a field out

namespace UnityEngine
{
	/// <summary>
	/// Mimics Unity's serializer through reflection: IsSerialized picks the fields Unity would
	/// keep, Fill gives a new component's null ones an empty string, array or list or a new object,
	/// and CloneHierarchy makes the copy for Instantiate. CloneHierarchy first builds every object
	/// and component of the tree and fills the map from originals to copies, and only then copies
	/// fields, so references into the tree, delegate targets included, can point at the copies.
	/// </summary>
	internal static class Serialization
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		/// <summary>
		/// Nesting stops at depth 7 in this stub, while Unity's serializer goes down to 10 levels.
		/// </summary>
		const int MaxDepth = 7;

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
		static bool IsEngine(Type t) { return t.Assembly == typeof(Object).Assembly; }

		/// <summary>A field Unity would serialize: public or [SerializeField], not static/readonly/[NonSerialized], of a serializable type.</summary>
		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
			return IsSerializableType(f.FieldType, true);
		}
		static bool IsSerializableType(Type t, bool top)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (top && t.IsArray && t.GetArrayRank() == 1) return IsSerializableType(t.GetElementType(), false);
			if (top && IsList(t)) return IsSerializableType(t.GetGenericArguments()[0], false);
			if (t.IsArray || IsList(t) || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t) || t.Assembly == typeof(object).Assembly) return false;
			return typeof(UnityEventBase).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false);
		}
		internal static object New(Type t)
		{
			try { return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t); }
			catch (Exception e) { Debug.LogWarning("Could not create a " + t.Name + " for a serialized field: " + (e.InnerException ?? e).Message); return null; }
		}

		/// <summary>Fills the null serialized fields: "" for strings, empty arrays and lists, new [Serializable] objects (recursively).</summary>
		internal static void Fill(object obj) { Fill(obj, 0); }
		static void Fill(object obj, int depth)
		{
			for (Type t = obj.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (!IsSerialized(f)) continue;
					Type ft = f.FieldType;
					object v = f.GetValue(obj);
					if (v == null)
					{
						if (ft == typeof(string)) v = "";
						else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
						else if (IsList(ft)) v = Activator.CreateInstance(ft);
						else if (ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && depth < MaxDepth) v = New(ft);
						if (v != null) f.SetValue(obj, v);
					}
					if (v != null && ft.IsClass && !(v is string) && !(v is Object) && !ft.IsArray && !IsList(ft) && depth < MaxDepth) Fill(v, depth + 1);
				}
		}

		/// <summary>Copies the hierarchy's objects and components, then their fields (references to the copied objects remapped).</summary>
		internal static GameObject CloneHierarchy(GameObject src, Dictionary<Object, Object> map)
		{
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject copy = CloneObject(src, null, map, pairs);
			foreach (var p in pairs) CopyFields(p.Key, p.Value, map, IsEngine(p.Key.GetType()), 0);
			return copy;
		}
		static GameObject CloneObject(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var go = new GameObject(src.name, src.transform is RectTransform) { tag = src.tag };
			go.active = src.active;
			map[src] = go;
			if (parent != null) { go.transform.parentTransform = parent; parent.children.Add(go.transform); }
			foreach (Component c in src.components.ToArray())
			{
				if (c.destroyed) continue;
				Component n = c is Transform ? go.transform : (Component)Activator.CreateInstance(c.GetType(), true);
				if (!(c is Transform)) { n.go = go; go.components.Add(n); if (n is MonoBehaviour mb) Engine.behaviours.Add(mb); }
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform child in src.transform.children.ToArray()) CloneObject(child.gameObject, go.transform, map, pairs);
			return go;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, bool all, int depth)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool engine = all || IsEngine(t);
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (f.IsStatic || f.IsLiteral || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType) && !engine) continue;
					if (!engine && !IsSerialized(f)) continue;
					f.SetValue(dst, Copy(f.GetValue(src), map, engine, depth));
				}
			}
		}

		static object Copy(object v, Dictionary<Object, Object> map, bool engine, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object r) ? r : o;
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is Delegate d) return Remap(d, map);
			if (depth >= MaxDepth) return engine ? v : null;
			if (v is Array a)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map, engine, depth + 1), i);
				return n;
			}
			if (IsList(t))
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v) n.Add(Copy(x, map, engine, depth + 1));
				return n;
			}
			if (t.Assembly != typeof(object).Assembly && (t.IsDefined(typeof(SerializableAttribute), false) || v is UnityEventBase))
			{
				object n = New(t);
				if (n != null) CopyFields(v, n, map, engine, depth + 1);
				return n;
			}
			return engine ? v : null;
		}

		/// <summary>A listener on an object inside the copied hierarchy is moved to its copy.</summary>
		static Delegate Remap(Delegate d, Dictionary<Object, Object> map)
		{
			Delegate result = null;
			foreach (Delegate one in d.GetInvocationList())
			{
				Delegate n = one;
				if (one.Target is Object target && map.TryGetValue(target, out Object copy)) n = Delegate.CreateDelegate(one.GetType(), copy, one.Method);
				result = Delegate.Combine(result, n);
			}
			return result;
		}
	}
}
