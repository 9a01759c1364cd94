// Stand-in for the Unity engine (UnityEngine.UI and the UI module of UnityEngine): Canvas, CanvasGroup, Graphic,
// Text, Image, RawImage, Selectable, Button, ScrollRect, CanvasScaler,
// RectTransformUtility. Plain: the state the game and
// the host read (text, sprite, colour, interactable, scroll position); nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	public class Canvas : Behaviour
	{
		public RenderMode renderMode;
		public Camera worldCamera;
		public float scaleFactor = 1f, planeDistance = 100f;
		public int sortingOrder;
		public bool overrideSorting;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true, blocksRaycasts = true, ignoreParentGroups;
	}

	// The UI's root RectTransform spans the screen (as CORE lays it out): screen pixel (0,0) is its rect's
	// lower left corner, wherever the root sits in the world. The camera is not needed for that.
	public static class RectTransformUtility
	{
		static RectTransform Root(Transform t)
		{
			RectTransform r = null;
			for (; t != null; t = t.parent) if (t is RectTransform rt) r = rt;
			return r;
		}

		internal static Vector2 ScreenOf(Transform t)
		{
			Vector3 w = t.position;
			RectTransform root = Root(t);
			if (root == null) return new Vector2(w.x, w.y);
			Vector3 l = root.InverseTransformPoint(w);
			return new Vector2(l.x + root.pivot.x * Screen.width, l.y + root.pivot.y * Screen.height);
		}

		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			RectTransform root = Root(rect);
			Vector3 w = root.TransformPoint(new Vector3(screenPoint.x - root.pivot.x * Screen.width, screenPoint.y - root.pivot.y * Screen.height, 0f));
			Vector3 l = rect.InverseTransformPoint(w);
			localPoint = new Vector2(l.x, l.y);
			return true;
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = new Color(1f, 1f, 1f, 1f);
		public bool raycastTarget = true;
		public Material material;
		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public virtual Texture mainTexture { get { return null; } }
		public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
		public virtual void SetNativeSize() { }
	}

	public class MaskableGraphic : Graphic
	{
		public bool maskable = true;
	}

	public class Text : MaskableGraphic
	{
		public string text = "";
		public int fontSize = 14;
		public bool supportRichText = true, resizeTextForBestFit;
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
		public Sprite sprite, overrideSprite;
		public Type type;
		public FillMethod fillMethod = FillMethod.Radial360;
		public bool fillClockwise = true, preserveAspect;
		public int fillOrigin;
		[SerializeField] float m_FillAmount = 1f;
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Math.Clamp(value, 0f, 1f); } }
		public override Texture mainTexture { get { return sprite == null ? null : sprite.texture; } }
		public override void SetNativeSize()
		{
			if (sprite != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
		}
	}

	public class RawImage : MaskableGraphic
	{
		static Texture2D white;
		public Texture texture;
		public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
		// without a texture Unity draws its 4 x 4 white one
		public override Texture mainTexture { get { return texture ?? (white ?? (white = new Texture2D(4, 4) { name = "UnityWhite" })); } }
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		[SerializeField] bool m_Interactable = true;
		public Graphic targetGraphic;
		protected bool isPointerInside, isPointerDown;
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

		// false too when a CanvasGroup above says not interactable
		public virtual bool IsInteractable()
		{
			if (!m_Interactable) return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				var g = t.GetComponent<CanvasGroup>();
				if (g != null && g.enabled)
				{
					if (!g.interactable) return false;
					if (g.ignoreParentGroups) break;
				}
			}
			return true;
		}

		public virtual void OnPointerDown(PointerEventData eventData) { isPointerDown = true; }
		public virtual void OnPointerUp(PointerEventData eventData) { isPointerDown = false; }
		public virtual void OnPointerEnter(PointerEventData eventData) { isPointerInside = true; }
		public virtual void OnPointerExit(PointerEventData eventData) { isPointerInside = false; }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
			m_OnClick.Invoke();
		}
	}

	// Scrolls content (a child of viewport, or of its own rect) by dragging, with inertia. Positions as in
	// Unity: 0 = content's left / bottom edge on the view's, 1 = its right / top edge on the view's.
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public enum MovementType { Unrestricted, Elastic, Clamped }
		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
		public RectTransform content, viewport;
		public bool horizontal = true, vertical = true, inertia = true;
		public MovementType movementType = MovementType.Elastic;
		public float decelerationRate = 0.135f, scrollSensitivity = 1f;
		ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
		bool dragging;
		Vector2 prevPos;
		public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public Vector2 velocity { get; set; }

		RectTransform View { get { return viewport != null ? viewport : GetComponent<RectTransform>(); } }
		static float A(Vector2 v, int a) { return a == 0 ? v.x : v.y; }
		// the content position on axis a at normalized position n
		float PosAt(int a, float n)
		{
			Rect c = content.rect, v = View.rect;
			return A(v.position, a) - n * Math.Max(0f, A(c.size, a) - A(v.size, a)) - A(c.position, a);
		}
		float Norm(int a)
		{
			Rect c = content.rect, v = View.rect;
			float hidden = A(c.size, a) - A(v.size, a), cmin = A(content.anchoredPosition, a) + A(c.position, a);
			if (hidden <= 0f) return A(v.position, a) > cmin ? 1f : 0f;
			return (A(v.position, a) - cmin) / hidden;
		}

		public float horizontalNormalizedPosition
		{
			get { return Norm(0); }
			set { Move(new Vector2(PosAt(0, value), content.anchoredPosition.y), false); }
		}
		public float verticalNormalizedPosition
		{
			get { return Norm(1); }
			set { Move(new Vector2(content.anchoredPosition.x, PosAt(1, value)), false); }
		}
		public Vector2 normalizedPosition
		{
			get { return new Vector2(Norm(0), Norm(1)); }
			set { Move(new Vector2(PosAt(0, value.x), PosAt(1, value.y)), false); }
		}

		public void StopMovement() { velocity = Vector2.zero; }

		// returns whether the bounds held the content back
		bool Move(Vector2 p, bool clamp)
		{
			Vector2 want = p;
			if (clamp && movementType != MovementType.Unrestricted)
			{
				p.x = Math.Clamp(p.x, PosAt(0, 1f), PosAt(0, 0f));
				p.y = Math.Clamp(p.y, PosAt(1, 1f), PosAt(1, 0f));
			}
			Vector2 old = content.anchoredPosition;
			content.anchoredPosition = p;
			if (old.x != p.x || old.y != p.y) m_OnValueChanged.Invoke(normalizedPosition);
			return want.x != p.x || want.y != p.y;
		}

		public virtual void OnBeginDrag(PointerEventData eventData) { if (IsActive() && content != null) { dragging = true; velocity = Vector2.zero; prevPos = content.anchoredPosition; } }
		public virtual void OnEndDrag(PointerEventData eventData) { dragging = false; }
		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!dragging || !IsActive() || content == null) return;
			Vector2 d = new Vector2(horizontal ? eventData.delta.x : 0f, vertical ? eventData.delta.y : 0f);
			Move(content.anchoredPosition + d, true);
		}

		// as in Unity, the fling speed is measured frame by frame while dragging
		void LateUpdate()
		{
			if (content == null) return;
			float dt = Time.unscaledDeltaTime;
			Vector2 pos = content.anchoredPosition, v = velocity;
			if (dragging)
			{
				if (dt > 0f) velocity = v + ((pos - prevPos) / dt - v) * Math.Min(1f, dt * 10f);
				prevPos = pos;
				return;
			}
			prevPos = pos;
			if (!inertia || (v.x == 0f && v.y == 0f)) { velocity = Vector2.zero; return; }
			if (Move(content.anchoredPosition + v * dt, true)) v = Vector2.zero;
			v *= (float)Math.Pow(decelerationRate, dt);
			if (Math.Abs(v.x) < 1f && Math.Abs(v.y) < 1f) v = Vector2.zero;
			velocity = v;
		}
	}

	public class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
		public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }
		public ScaleMode uiScaleMode;
		public ScreenMatchMode screenMatchMode;
		public Vector2 referenceResolution = new Vector2(800f, 600f);
		public float matchWidthOrHeight, scaleFactor = 1f, referencePixelsPerUnit = 100f;
	}
}
