// Stand-in for the Unity engine (UnityEngine.UI and the UI module of UnityEngine): Canvas, CanvasGroup, Graphic,
// Text, Image, RawImage, Selectable, Button, ScrollRect,
// RectTransformUtility. Plain: the state the game and
// the host read (text, sprite, colour, interactable); nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public Camera worldCamera;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true, blocksRaycasts = true, ignoreParentGroups;

		// false when an enabled group at or above t says no (the walk stops at one that ignores its parents)
		internal static bool Allows(Transform t, Func<CanvasGroup, bool> says)
		{
			for (; t != null; t = t.parent)
			{
				var g = t.GetComponent<CanvasGroup>();
				if (g != null && g.enabled)
				{
					if (!says(g)) return false;
					if (g.ignoreParentGroups) break;
				}
			}
			return true;
		}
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
		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public virtual Texture mainTexture { get { return null; } }
	}

	public class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		public string text = "";
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		[SerializeField] float m_FillAmount = 1f;
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Math.Clamp(value, 0f, 1f); } }
	}

	public class RawImage : MaskableGraphic
	{
		static Texture2D white;
		public Texture texture;
		public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
		// without a texture Unity draws its 4 x 4 white one
		public override Texture mainTexture { get { return texture ?? (white ?? (white = new Texture2D(4, 4) { name = "UnityWhite" })); } }
	}

	public class Selectable : UIBehaviour
	{
		[SerializeField] bool m_Interactable = true;
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

		// false too when a CanvasGroup above says not interactable
		public virtual bool IsInteractable()
		{
			return m_Interactable && CanvasGroup.Allows(transform, g => g.interactable);
		}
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

	// Only shown and hidden by the game: the view sets it up, nothing scrolls.
	public class ScrollRect : UIBehaviour
	{
		public bool horizontal = true;
	}
}
