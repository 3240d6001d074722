// Stand-in for the Unity engine: UnityEngine.Events (UnityEvent), UnityEngine.EventSystems (pointer events and
// handler interfaces), UnityEngine.UI (Graphic, Text, Image, Button, Slider, ScrollRect) and Canvas, CanvasGroup,
// RectTransformUtility. Nothing is drawn; the host presses buttons and sends pointer events itself.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		internal List<Delegate> calls = new List<Delegate>();

		public void RemoveAllListeners() => calls.Clear();
		protected void Add(Delegate d) { if (d != null) calls.Add(d); }
		protected void Remove(Delegate d) => calls.RemoveAll(c => c.Equals(d));

		// a copy for an Instantiate clone: listeners on scripts inside the cloned hierarchy call the clones
		internal UnityEventBase CloneFor(Dictionary<object, object> map)
		{
			var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
			foreach (Delegate d in calls)
				copy.calls.Add(d.Target != null && map.TryGetValue(d.Target, out object t) ? Delegate.CreateDelegate(d.GetType(), t, d.Method) : d);
			return copy;
		}
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => Add(call);
		public void RemoveListener(UnityAction call) => Remove(call);
		public void Invoke() { foreach (Delegate d in calls.ToArray()) ((UnityAction)d)(); }
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => Add(call);
		public void Invoke(T0 arg0) { foreach (Delegate d in calls.ToArray()) ((UnityAction<T0>)d)(arg0); }
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() => isActiveAndEnabled;
	}

	public class PointerEventData
	{
		public Vector2 position;
		public Vector2 delta;
		public Vector2 pressPosition;
	}

	// the host calls the handlers on the scripts directly; nothing calls them through these interfaces
	public interface IPointerDownHandler { }
	public interface IPointerUpHandler { }
	public interface IBeginDragHandler { }
	public interface IDragHandler { }
	public interface IEndDragHandler { }
}

namespace UnityEngine
{
	/// <summary>
	/// Canvas has no members in this stub, while Unity's has render mode, sorting order and more.
	/// </summary>
	public class Canvas : Behaviour { }

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool blocksRaycasts = true;
	}

	public static class RectTransformUtility
	{
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
		public RectTransform rectTransform => transform as RectTransform;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Text : Graphic
	{
		static readonly Regex Tags = new Regex("</?(color|b|i|size)(=[^>]*)?>");

		public string text = "";
		public Font font;
		public int fontSize = 14;
		public float lineSpacing = 1f;

		string[] Lines => Tags.Replace(text ?? "", "").Split('\n');

		// plain estimate: narrow characters 0.6 em, wide (CJK) ones 1 em; lines 1.2 em apart
		public float preferredWidth
		{
			get {
				float max = 0;
				foreach (string line in Lines) {
					float w = 0;
					foreach (char ch in line) w += ch < 0x1100 ? 0.6f : 1f;
					max = Math.Max(max, w);
				}
				return max * fontSize;
			}
		}
		public float preferredHeight => Lines.Length * fontSize * 1.2f * lineSpacing;
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;

		public bool IsInteractable() => interactable;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		// a click as the event system delivers it: only on an active, interactable button
		public void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable()) onClick.Invoke();
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }

		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue;
		public float maxValue = 1f;
		public bool wholeNumbers;
		float current;

		// setting a different value calls onValueChanged
		public float value
		{
			set {
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (wholeNumbers) v = Mathf.Round(v);
				if (v == current) return;
				current = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	// nothing scrolls or reads the scroll position back, so both calls have no effect
	public class ScrollRect : UIBehaviour
	{
		public float verticalNormalizedPosition { set { } }
		public void StopMovement() { }
	}
}
