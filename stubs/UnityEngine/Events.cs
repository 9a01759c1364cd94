// Stand-in for the Unity engine (UnityEngine.Events, UnityEngine.EventSystems): UnityEvent, UnityAction, the
// pointer event data and handler interfaces, UIBehaviour, and EventSystem taking the host's touches. Plain.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public abstract class UnityEventBase
	{
		protected readonly List<Delegate> calls = new List<Delegate>();
		// listeners added or removed while invoking take effect on the next Invoke, as in Unity
		protected Delegate[] Snapshot() { return calls.ToArray(); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void Invoke() { foreach (var d in Snapshot()) ((UnityAction)d)(); }
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return enabled && gameObject.activeInHierarchy; }
	}

	public class PointerEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }
		public Vector2 position;
		public InputButton button;
		public GameObject pointerPress, pointerDrag;
	}

	// Delivers the host's touches (screen pixels, 1080 x 1920) the way Unity's input module does.
	public static class EventSystem
	{
		static bool Receives(Component c)
		{
			var b = c as Behaviour;
			return b == null || (b.enabled && b.gameObject.activeInHierarchy);
		}

		// calls the handlers of type T on go; true when there was one
		static bool Execute<T>(GameObject go, PointerEventData e, Action<T, PointerEventData> f) where T : class
		{
			if (go == null) return false;
			bool any = false;
			foreach (var c in go.GetComponents<Component>())
				if (c is T h && Receives(c)) { f(h, e); any = true; }
			return any;
		}

		// go or its nearest ancestor that has a handler of type T
		static GameObject HandlerOf<T>(GameObject go) where T : class
		{
			for (Transform t = go == null ? null : go.transform; t != null; t = t.parent)
				foreach (var c in t.gameObject.GetComponents<Component>())
					if (c is T && Receives(c)) return t.gameObject;
			return null;
		}

		// a hidden or closed panel (CanvasGroup.blocksRaycasts false above it) is not hit
		static bool Hittable(GameObject go)
		{
			if (go == null || !go.activeInHierarchy) return false;
			return CanvasGroup.Allows(go.transform, g => g.blocksRaycasts);
		}

		static PointerEventData Press(GameObject target, Vector2 at, out bool any)
		{
			var e = new PointerEventData { position = at };
			GameObject down = HandlerOf<IPointerDownHandler>(target);
			any = Execute<IPointerDownHandler>(down, e, (h, d) => h.OnPointerDown(d));
			e.pointerPress = down ?? HandlerOf<IPointerClickHandler>(target);
			return e;
		}

		static bool Release(PointerEventData e)
		{
			return Execute<IPointerUpHandler>(e.pointerPress, e, (h, d) => h.OnPointerUp(d));
		}

		public static bool Tap(GameObject target)
		{
			if (!Hittable(target)) return false;
			var e = Press(target, RectTransformUtility.ScreenOf(target.transform), out bool any);
			any |= Release(e);
			GameObject click = HandlerOf<IPointerClickHandler>(target);
			if (click != null && click == e.pointerPress)
				any |= Execute<IPointerClickHandler>(click, e, (h, d) => h.OnPointerClick(d));
			return any;
		}

		// afterPoint (the host's hook): runs after each point while the pointer is still held, e.g. to run frames.
		public static bool Drag(GameObject target, Vector2[] screenPoints, Action afterPoint = null)
		{
			if (!Hittable(target) || screenPoints == null || screenPoints.Length == 0) return false;
			var e = Press(target, screenPoints[0], out bool any);
			e.pointerDrag = HandlerOf<IDragHandler>(target);
			if (e.pointerDrag != null)
			{
				any |= Execute<IBeginDragHandler>(e.pointerDrag, e, (h, d) => h.OnBeginDrag(d));
				foreach (var p in screenPoints)
				{
					// As in Unity, a drag is raised only once the pointer has moved.
					if (p != e.position)
					{
						e.position = p;
						Execute<IDragHandler>(e.pointerDrag, e, (h, d) => h.OnDrag(d));
					}
					afterPoint?.Invoke();
				}
				Execute<IEndDragHandler>(e.pointerDrag, e, (h, d) => h.OnEndDrag(d));
				any = true;
			}
			any |= Release(e);
			return any;
		}
	}
}
