// Stand-in for DOTween (DG.Tweening): a small working tween engine with the calls src/ makes; tweens advance only in DOTween.ManualUpdate.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	// Members and order as in DOTween.
	public enum Ease
	{
		/// <summary>
		/// The enum stops at InOutQuint, while DOTween's also holds the Expo, Circ, Elastic, Back,
		/// Bounce and Flash eases, so none of those can be set here.
		/// </summary>
		Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
		InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint
	}

	public static class DOTween
	{
		static readonly List<Tween> s_Tweens = new List<Tween>();
		public static Ease defaultEaseType = Ease.OutQuad;

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return Add(new TweenerCore<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));
		}

		public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
		{
			return Add(new TweenerCore<int>(getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * (double)t)));
		}

		public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return Add(new TweenerCore<Vector3>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));
		}

		public static Sequence Sequence()
		{
			return Add(new Sequence());
		}

		static T Add<T>(T t) where T : Tween
		{
			s_Tweens.Add(t);
			return t;
		}

		internal static void Remove(Tween t)
		{
			s_Tweens.Remove(t);
		}

		// Kills the running tweens whose target or id is targetOrId (complete: jump to the end first, callbacks included).
		public static int Kill(object targetOrId, bool complete = false)
		{
			int n = 0;
			foreach (Tween t in s_Tweens.ToArray())
			{
				if (t.active && (Same(t.target, targetOrId) || Same(t.id, targetOrId)))
				{
					t.DoKill(complete);
					n++;
				}
			}
			return n;
		}

		public static int KillAll(bool complete = false)
		{
			Tween[] all = s_Tweens.ToArray();
			foreach (Tween t in all) t.DoKill(complete);
			s_Tweens.Clear();
			return all.Length;
		}

		// One frame of every running tween; SetUpdate(true) ones use the unscaled time. Callbacks may add or kill tweens.
		public static void ManualUpdate(float deltaTime, float unscaledDeltaTime)
		{
			// DOTween's own ManualUpdate moves only tweens whose update type is UpdateType.Manual,
			// while this one moves every running tween whatever its update type.
			foreach (Tween t in s_Tweens.ToArray())
			{
				if (!t.active) continue;
				// A tween on a destroyed object dies silently (DOTween's safe mode).
				if (Gone(t.target) || Gone(t.id))
				{
					t.DoKill(false);
					continue;
				}
				try
				{
					t.Update(t.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
				}
				catch (Exception e)
				{
					Debug.LogError(e);
					t.DoKill(false);
				}
			}
		}

		static bool Same(object a, object b)
		{
			return a != null && (ReferenceEquals(a, b) || (!(a is UnityEngine.Object) && a.Equals(b)));
		}

		internal static bool Gone(object o)
		{
			return o is UnityEngine.Object u && u == null;
		}
	}

	public abstract class Tween
	{
		public object id;
		public object target;
		internal bool active = true, isIndependentUpdate, started, isComplete;
		internal float delay, elapsedDelay, duration, position;
		internal Ease ease = DOTween.defaultEaseType;
		internal TweenCallback onComplete;
		internal Sequence parent;

		// Time sums of float frames fall a little short: 60 frames of 1/60 s must end a 1 s delay or tween.
		internal const float Epsilon = 1e-4f;

		internal abstract void Startup();

		// e: eased fraction.
		internal abstract void Apply(float e);

		internal void Update(float dt)
		{
			if (elapsedDelay < delay)
			{
				elapsedDelay += dt;
				if (elapsedDelay < delay - Epsilon) return;
				dt = elapsedDelay - delay;
			}
			Goto(position + dt);
		}

		// Goes to p seconds after the delay: sets the value, fires the callbacks, auto-kills at the end.
		internal void Goto(float p)
		{
			if (!started)
			{
				started = true;
				Startup();
			}
			if (duration - p < Epsilon) p = duration;
			if (p < 0) p = 0;
			position = p;
			bool wasComplete = isComplete;
			isComplete = p >= duration;
			float f = duration > 0 ? Math.Min(p / duration, 1f) : 1f;
			Apply(EaseManager.Evaluate(ease, f));
			if (!active) return;
			if (isComplete && !wasComplete && active)
			{
				onComplete?.Invoke();
				if (parent == null) DoKill(false);
			}
		}

		internal void DoKill(bool complete)
		{
			if (!active) return;
			if (complete && !isComplete)
			{
				Goto(duration);
				if (!active) return;
			}
			active = false;
			DOTween.Remove(this);
		}
	}

	public abstract class Tweener : Tween
	{
	}

	internal sealed class TweenerCore<T> : Tweener
	{
		readonly DOGetter<T> getter;
		readonly DOSetter<T> setter;
		readonly Func<T, T, float, T> lerp;
		readonly T endValue;
		T startValue;

		internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
		{
			this.getter = getter;
			this.setter = setter;
			this.endValue = endValue;
			this.duration = duration;
			this.lerp = lerp;
		}

		internal override void Startup()
		{
			startValue = getter();
		}

		internal override void Apply(float e)
		{
			setter(lerp(startValue, endValue, e));
		}
	}

	/// <summary>
	/// DOTween's Sequence also offers Prepend, PrependInterval and PrependCallback, but only
	/// appending, joining and inserting exist here.
	/// </summary>
	public sealed class Sequence : Tween
	{
		class Item
		{
			public float at;
			public Tween tween;
			public TweenCallback callback;
			public bool fired;
		}

		List<Item> items = new List<Item>();
		float lastInsert;

		internal Sequence()
		{
			ease = Ease.Linear;
		}

		public Sequence Append(Tween t)
		{
			return Insert(duration, t);
		}

		public Sequence Join(Tween t)
		{
			return Insert(lastInsert, t);
		}

		// The tween now runs inside this sequence only; its delay moves its place.
		public Sequence Insert(float atPosition, Tween t)
		{
			DOTween.Remove(t);
			t.parent = this;
			atPosition += t.delay;
			t.delay = 0;
			lastInsert = atPosition;
			items.Add(new Item { at = atPosition, tween = t });
			duration = Math.Max(duration, atPosition + t.duration);
			return this;
		}

		public Sequence AppendInterval(float interval)
		{
			lastInsert = duration;
			duration += interval;
			return this;
		}

		public Sequence AppendCallback(TweenCallback callback)
		{
			return InsertCallback(duration, callback);
		}

		public Sequence InsertCallback(float atPosition, TweenCallback callback)
		{
			lastInsert = atPosition;
			items.Add(new Item { at = atPosition, callback = callback });
			duration = Math.Max(duration, atPosition);
			return this;
		}

		internal override void Startup()
		{
			items = items.OrderBy(i => i.at).ToList();
		}

		internal override void Apply(float e)
		{
			Move(Math.Max(0f, Math.Min(e, 1f)) * duration);
		}

		void Move(float pos)
		{
			for (int n = 0; n < items.Count && active; n++)
			{
				Item i = items[n];
				if (i.callback != null)
				{
					if (!i.fired && i.at <= pos + Epsilon)
					{
						i.fired = true;
						i.callback();
					}
				}
				else if ((pos + Epsilon >= i.at || i.tween.started) && !(i.tween.isComplete && pos - i.at >= i.tween.duration)
						&& !DOTween.Gone(i.tween.target))
				{
					i.tween.Goto(pos - i.at);
				}
			}
		}
	}

	/// <summary>
	/// DOTween's settings extensions also include SetLoops, SetAutoKill, OnStart and OnUpdate,
	/// among others, but only these six exist here, so a tween never loops and is always killed at
	/// its end unless it sits in a sequence.
	/// </summary>
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.delay = delay;
			return t;
		}

		public static T SetId<T>(this T t, object id) where T : Tween
		{
			t.id = id;
			return t;
		}

		public static T SetTarget<T>(this T t, object target) where T : Tween
		{
			t.target = target;
			return t;
		}

		// true: runs on unscaled time, so Time.timeScale does not slow it.
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
		{
			t.isIndependentUpdate = isIndependentUpdate;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}
	}

	public static class TweenExtensions
	{
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t != null) t.DoKill(complete);
		}

		public static bool IsActive(this Tween t)
		{
			return t != null && t.active;
		}
	}

	// The DO* shortcuts: each tweens one property of its target, recorded as the tween's target.
	public static class ShortcutExtensions
	{
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.To(() => target.position, v => target.position = v, endValue, duration).SetTarget(target);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.To(() => target.localPosition, v => target.localPosition = v, endValue, duration).SetTarget(target);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration).SetTarget(target);
		}

		// Moves by byValue, adding only its own change each frame, so other moves of the same transform still count.
		public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration)
		{
			Vector3 done = Vector3.zero;
			return DOTween.To(() => Vector3.zero, v =>
			{
				target.position += v - done;
				done = v;
			}, byValue, duration).SetTarget(target);
		}

		// Straight to endValue plus numJumps arcs of jumpPower height.
		public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
		{
			Vector3 up = Vector3.up * jumpPower;
			return Jump(new TweenerCore<Vector3>(() => target.position, v => target.position = v, endValue, duration,
				(a, b, e) => a + (b - a) * e + up * Arc(e, numJumps)), target);
		}

		public static Sequence DOJumpAnchorPos(this RectTransform target, Vector2 endValue, float jumpPower, int numJumps, float duration)
		{
			Vector2 up = Vector2.up * jumpPower;
			return Jump(new TweenerCore<Vector2>(() => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration,
				(a, b, e) => a + (b - a) * e + up * Arc(e, numJumps)), target);
		}

		// Height (0 to 1 to 0) of the current arc at fraction e of the way.
		static float Arc(float e, int numJumps)
		{
			float f = e * numJumps;
			f -= (float)Math.Floor(f);
			return 4 * f * (1 - f);
		}

		static Sequence Jump(Tweener t, Component target)
		{
			t.ease = Ease.Linear;
			t.target = target;
			return DOTween.Sequence().Append(t).SetTarget(target).SetEase(DOTween.defaultEaseType);
		}

		public static Tweener DOFade(this AudioSource target, float endValue, float duration)
		{
			return DOTween.To(() => target.volume, v => target.volume = v, endValue, duration).SetTarget(target);
		}

		public static int DOKill(this Component target, bool complete = false)
		{
			return DOTween.Kill(target, complete);
		}
	}

	// Penner's curves: each family's In curve; Out and InOut are derived from it.
	static class EaseManager
	{
		internal static float Evaluate(Ease ease, float t)
		{
			if (t <= 0) return 0;
			if (t >= 1) return 1;
			if (ease <= Ease.Linear) return t;
			int n = (int)ease - (int)Ease.InSine, family = n / 3;
			switch (n % 3)
			{
				case 0: return In(family, t);
				case 1: return 1 - In(family, 1 - t);
				default: return t < 0.5f ? In(family, 2 * t) / 2 : 1 - In(family, 2 - 2 * t) / 2;
			}
		}

		static float In(int family, float t)
		{
			switch (family)
			{
				case 0: return 1 - (float)Math.Cos(t * Math.PI / 2);
				default: return (float)Math.Pow(t, family + 1); // Quad .. Quint
			}
		}
	}
}
