// Part of the stand-in for the Unity engine: UnityEngine.Events (UnityEvent, UnityAction) and the UI
// components (UnityEngine.UI) — state only, nothing is drawn; a click is the host invoking onClick.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public abstract class UnityEventBase
	{
		public abstract void RemoveAllListeners();
	}

	/// <summary>Listeners are called in the order added; an exception from one reaches the caller, as in Unity.</summary>
	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public override void RemoveAllListeners() { calls.Clear(); }
		public void Invoke() { foreach (UnityAction a in calls.ToArray()) a(); }
	}

}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Graphic : UIBehaviour
	{
		[SerializeField] Color tint = Color.white;
		[SerializeField] bool raycast = true;
		public virtual Color color { get { return tint; } set { tint = value; } }
		public bool raycastTarget { get { return raycast; } set { raycast = value; } }
	}

	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		[SerializeField] string content = "";
		public virtual string text { get { return content; } set { content = value ?? ""; } }
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Filled }
		[SerializeField] float fill = 1;
		public Sprite sprite { get; set; }
		public Type type { get; set; }
		/// <summary>Clamped to 0..1.</summary>
		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
	}

	public class Selectable : UIBehaviour
	{
		[SerializeField] bool canInteract = true;
		public bool interactable { get { return canInteract; } set { canInteract = value; } }
	}

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		[SerializeField] ButtonClickedEvent clicked = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return clicked; } set { clicked = value; } }
	}

	/// <summary>size is clamped to 0..1.</summary>
	public class Scrollbar : Selectable
	{
		[SerializeField] float handleSize = 0.2f;
		public float size { get { return handleSize; } set { handleSize = Mathf.Clamp01(value); } }
	}
}

