// Stand-in for the Unity engine (UnityEngine): the player loop (EngineHost), Time, messages found by name,
// activation, Destroy, Invoke and coroutines. Plain, only what src/ and the host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		internal static double sTime, sUnscaled;
		internal static float sDelta, sUnscaledDelta;
		internal static bool sInFixed;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float deltaTime { get { return sInFixed ? fixedDeltaTime : sDelta; } }
		public static float unscaledDeltaTime { get { return sUnscaledDelta; } }
		/// <summary>
		/// Inside FixedUpdate this is still the frame's time, while Unity returns Time.fixedTime
		/// there, the time of the current fixed step.
		/// </summary>
		public static float time { get { return (float)sTime; } }
		public static float unscaledTime { get { return (float)sUnscaled; } }
		// Game time, not the wall clock: runs are repeatable.
		public static float realtimeSinceStartup { get { return (float)sUnscaled; } }
		public static int frameCount { get; internal set; }
	}

	// The Unity player loop: the example host and the tests drive the game through it.
	public static class EngineHost
	{
		public const float FrameTime = 1f / 60f;
		static double sFixedAcc;
		public static IEnumerable<GameObject> Roots { get { return Engine.World.FindAll(g => g.mTr.mParent == null); } }
		// Exceptions thrown by the game's messages, invokes and coroutines (logged and swallowed, as Unity does).
		public static List<Exception> Errors { get { return Engine.Errors; } }

		public static void LoadFirstScene(string scene) { SceneManagement.SceneManager.LoadNow(scene); }

		public static void Step()
		{
			Time.sUnscaledDelta = FrameTime;
			Time.sDelta = FrameTime * Time.timeScale;
			Time.sTime += Time.sDelta;
			Time.sUnscaled += FrameTime;
			Time.frameCount++;
			Engine.RunStarts();
			sFixedAcc += Time.sDelta;
			for (int n = 0; Time.fixedDeltaTime > 0f && sFixedAcc >= Time.fixedDeltaTime - 1e-7; n++)
			{
				// After ten fixed steps in one frame the rest of the backlog is dropped, while
				// Unity bounds the catch-up by Time.maximumDeltaTime instead.
				if (n == 10) { sFixedAcc = 0; break; }
				sFixedAcc -= Time.fixedDeltaTime;
				Time.sInFixed = true;
				try
				{
					Engine.Broadcast(1);
					Physics.Simulate(Time.fixedDeltaTime);
				}
				catch (Exception e) { Engine.Report(e); }
				finally { Time.sInFixed = false; }
			}
			Engine.Broadcast(2);
			Engine.RunInvokes();
			Engine.RunCoroutines();
			try { DG.Tweening.DOTween.ManualUpdate(Time.deltaTime, Time.unscaledDeltaTime); } catch (Exception e) { Engine.Report(e); }
			Engine.Broadcast(3);
			Engine.RunDestroys();
			SceneManagement.SceneManager.RunPending();
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-3);
			for (int i = 0; i < frames; i++) Step();
		}

		public static void SetFocus(bool focus)
		{
			foreach (string msg in new[] { "OnApplicationFocus", "OnApplicationPause" })
				foreach (GameObject go in Engine.World.ToArray())
					foreach (Component c in go.mComps.ToArray())
						if (c is MonoBehaviour mb && mb.isActiveAndEnabled) Engine.Send(c, msg, msg == "OnApplicationFocus" ? focus : !focus);
		}

		public static void Reset()
		{
			foreach (GameObject go in Roots) Engine.DestroyNow(go);
			Engine.World.Clear();
			Engine.Clear();
			Time.sTime = Time.sUnscaled = sFixedAcc = 0;
			Time.sDelta = Time.sUnscaledDelta = 0f;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.02f;
			SceneManagement.SceneManager.Clear();
			Resources.Clear();
			PlayerPrefs.Forget();
			Debug.unityLogger.logEnabled = true;
			try { DG.Tweening.DOTween.KillAll(); } catch (Exception e) { Engine.Report(e); }
			Engine.Errors.Clear();
		}
	}

	// A message's method as a fast delegate (target, argument) -> result.
	internal sealed class Msg
	{
		internal readonly Func<object, object, object> F;
		internal Msg(MethodInfo m)
		{
			ParameterInfo[] ps = m.GetParameters();
			Type[] ts = ps.Length == 0 ? new[] { m.DeclaringType } : new[] { m.DeclaringType, ps[0].ParameterType };
			string shape = (m.ReturnType == typeof(void) ? "V" : "R") + ps.Length;
			try { F = (Func<object, object, object>)typeof(Msg).GetMethod(shape, BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(ts).Invoke(null, new object[] { m }); }
			catch (Exception) { F = (t, a) => m.Invoke(t, ps.Length == 0 ? null : new[] { a }); }
		}
		static Func<object, object, object> V0<T>(MethodInfo m) { var d = m.CreateDelegate<Action<T>>(); return (t, a) => { d((T)t); return null; }; }
		static Func<object, object, object> V1<T, P>(MethodInfo m) { var d = m.CreateDelegate<Action<T, P>>(); return (t, a) => { d((T)t, a == null ? default : (P)a); return null; }; }
		static Func<object, object, object> R0<T>(MethodInfo m) { var d = m.CreateDelegate<Func<T, object>>(); return (t, a) => d((T)t); }
		static Func<object, object, object> R1<T, P>(MethodInfo m) { var d = m.CreateDelegate<Func<T, P, object>>(); return (t, a) => d((T)t, a == null ? default : (P)a); }
	}

	internal static class Engine
	{
		internal static readonly List<GameObject> World = new List<GameObject>();
		internal static readonly List<Exception> Errors = new List<Exception>();
		internal static int sDetached;  // > 0 while views are built or cloned outside the world

		static readonly Dictionary<Type, Dictionary<string, Msg>> sMsgs = new Dictionary<Type, Dictionary<string, Msg>>();
		static readonly Dictionary<Type, Msg[]> sHot = new Dictionary<Type, Msg[]>();
		static readonly string[] sHotNames = { "Start", "FixedUpdate", "Update", "LateUpdate" };
		static readonly List<Component> sToStart = new List<Component>();

		// A message is any method of that name (any visibility, inherited too) taking none or one argument.
		static Msg Find(Type type, string name)
		{
			if (!sMsgs.TryGetValue(type, out var byName)) sMsgs[type] = byName = new Dictionary<string, Msg>();
			if (byName.TryGetValue(name, out Msg m)) return m;
			for (Type t = type; t != null && m == null && t != typeof(Object); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.ContainsGenericParameters) { m = new Msg(mi); break; }
			return byName[name] = m;
		}
		// The per-frame messages of a component's type, cached on the component.
		static Msg Hot(Component c, int i)
		{
			if (c.mHot == null && !sHot.TryGetValue(c.GetType(), out c.mHot))
				sHot[c.GetType()] = c.mHot = Array.ConvertAll(sHotNames, n => Find(c.GetType(), n));
			return c.mHot[i];
		}
		internal static bool Send(object target, string name, object arg = null) { return Call(target, Find(target.GetType(), name), arg); }
		static bool Call(object target, Msg m, object arg)
		{
			if (m == null) return false;
			try
			{
				if (m.F(target, arg) is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e);
			}
			catch (Exception e) { Report(e is TargetInvocationException ? e.InnerException : e); }
			return true;
		}
		internal static void Report(Exception e)
		{
			Errors.Add(e);
			Console.Error.WriteLine("[Exception] " + e);
		}

		// Activation: Awake (once) and OnEnable when a component becomes active, OnDisable when it stops.
		internal static void Activate(Component c)
		{
			if (c.mDestroyed) return;
			if (!c.mAwoken) { c.mAwoken = true; Send(c, "Awake"); }
			if (!c.mEnabledSent && !c.mDestroyed && (!(c is Behaviour b) || b.mEnabled) && c.mGo.activeInHierarchy)
			{
				c.mEnabledSent = true;
				if (!c.mStarted) sToStart.Add(c);
				Send(c, "OnEnable");
			}
		}
		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.mComps.ToArray())
			{
				if (c is MonoBehaviour mb) StopCoroutines(mb, null);
				if (c.mEnabledSent) { c.mEnabledSent = false; Send(c, "OnDisable"); }
			}
		}
		static void ActivateGo(GameObject go)
		{
			foreach (Component c in go.mComps.ToArray()) { if (!go.activeInHierarchy) return; Activate(c); }
		}
		internal static void Subtree(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform c in go.mTr.mChildren) Subtree(c.mGo, into);
		}
		internal static void ChangeActive(GameObject go, Action change)
		{
			var nodes = new List<GameObject>();
			Subtree(go, nodes);
			var was = nodes.ConvertAll(n => n.activeInHierarchy);
			change();
			for (int i = 0; i < nodes.Count; i++)
			{
				bool now = nodes[i].activeInHierarchy;
				if (now && !was[i]) ActivateGo(nodes[i]);
				else if (!now && was[i]) Deactivate(nodes[i]);
			}
		}
		internal static void EnabledChanged(Behaviour b)
		{
			if (b.mGo == null || !b.mGo.activeInHierarchy) return;
			if (b.mEnabled) Activate(b);
			else if (b.mEnabledSent) { b.mEnabledSent = false; Send(b, "OnDisable"); }
		}
		// Puts a tree built outside the world (a view, a scene object, a clone) into it and wakes it.
		internal static void Attach(GameObject root)
		{
			var nodes = new List<GameObject>();
			Subtree(root, nodes);
			foreach (GameObject n in nodes) { n.mInWorld = true; World.Add(n); }
			foreach (GameObject n in nodes) if (n.activeInHierarchy) ActivateGo(n);
		}

		internal static void Broadcast(int hot)
		{
			foreach (GameObject go in World.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				List<Component> comps = go.mComps;
				for (int i = 0; i < comps.Count; i++)
				{
					Component c = comps[i];
					Msg m = Hot(c, hot);
					if (m == null || !c.mStarted || c.mDestroyed || c is Behaviour b && !b.mEnabled) continue;
					Call(c, m, null);
					if (!go.activeInHierarchy) break;
				}
			}
		}
		// Start, once, for the components enabled since the last frame (a component disabled before it has started
		// is queued again when enabled).
		internal static void RunStarts()
		{
			Component[] due = sToStart.ToArray();
			sToStart.Clear();
			foreach (Component c in due)
			{
				if (c.mStarted || c.mDestroyed || !c.mEnabledSent) continue;
				c.mStarted = true;
				Call(c, Hot(c, 0), null);
			}
		}

		// Destroy: done at the end of the frame (or after t seconds of game time).
		static readonly List<KeyValuePair<Object, double>> sDestroys = new List<KeyValuePair<Object, double>>();
		internal static void Destroy(Object o, float t)
		{
			if (o) sDestroys.Add(new KeyValuePair<Object, double>(o, Time.sTime + t));
		}
		internal static void RunDestroys()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				var due = sDestroys.FindAll(d => d.Value <= Time.sTime + 1e-5);
				if (due.Count == 0) return;
				sDestroys.RemoveAll(d => d.Value <= Time.sTime + 1e-5);
				foreach (var d in due) DestroyNow(d.Key);
			}
		}
		internal static void DestroyNow(Object o)
		{
			if (!o) return;
			if (o is GameObject go)
			{
				var nodes = new List<GameObject>();
				Subtree(go, nodes);
				foreach (GameObject n in nodes) Deactivate(n);
				foreach (GameObject n in nodes)
					foreach (Component c in n.mComps.ToArray())
					{
						if (c is MonoBehaviour mb) CancelInvoke(mb, null);
						if (c.mAwoken && !c.mDestroyed) Send(c, "OnDestroy");
						c.mDestroyed = true;
					}
				foreach (GameObject n in nodes) { n.mDestroyed = true; World.Remove(n); }
				Transform p = go.mTr.mParent;
				if (p != null) { p.mChildren.Remove(go.mTr); go.mTr.mParent = null; }
			}
			else if (o is Transform) Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject.");
			else if (o is Component c)
			{
				if (c.mEnabledSent) { c.mEnabledSent = false; Send(c, "OnDisable"); }
				if (c is MonoBehaviour mb) { CancelInvoke(mb, null); StopCoroutines(mb, null); }
				if (c.mAwoken) Send(c, "OnDestroy");
				c.mDestroyed = true;
				c.mGo.mComps.Remove(c);
			}
			else o.mDestroyed = true;
		}

		// Invoke / InvokeRepeating, in game (scaled) time.
		sealed class Inv { public MonoBehaviour Mb; public string Name; public double At; public float Rate; public bool Dead; }
		static readonly List<Inv> sInvokes = new List<Inv>();
		internal static void AddInvoke(MonoBehaviour mb, string name, float t, float rate) { sInvokes.Add(new Inv { Mb = mb, Name = name, At = Time.sTime + t, Rate = rate }); }
		internal static void CancelInvoke(MonoBehaviour mb, string name)
		{
			foreach (Inv i in sInvokes) if (ReferenceEquals(i.Mb, mb) && (name == null || i.Name == name)) i.Dead = true;
			sInvokes.RemoveAll(i => i.Dead);
		}
		internal static bool IsInvoking(MonoBehaviour mb, string name) { return sInvokes.Exists(i => !i.Dead && ReferenceEquals(i.Mb, mb) && (name == null || i.Name == name)); }
		internal static void RunInvokes()
		{
			foreach (Inv i in sInvokes.ToArray())
			{
				for (int n = 0; !i.Dead && i.At <= Time.sTime + 1e-5 && n < 100; n++)
				{
					if (!i.Mb) { i.Dead = true; break; }
					if (i.Rate < 0f) i.Dead = true;
					else i.At += Math.Max(i.Rate, 1e-4f);
					if (!Send(i.Mb, i.Name)) { i.Dead = true; Debug.LogError("Trying to Invoke method: " + i.Mb.GetType().Name + "." + i.Name + " couldn't be called."); }
				}
			}
			sInvokes.RemoveAll(i => i.Dead);
		}

		// Coroutines: null (or any other value) = next frame; WaitForSeconds in game time; nested ones waited on.
		static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!mb.mGo.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { mOwner = mb, mRoutine = routine };
			sCoroutines.Add(c);
			Advance(c);
			return c;
		}
		static void Advance(Coroutine c)
		{
			bool more;
			try { more = c.mRoutine.MoveNext(); }
			catch (Exception e) { Report(e); more = false; }
			if (c.mDone) return;
			if (!more) { Finish(c); return; }
			object y = c.mRoutine.Current;
			if (y is IEnumerator e2) y = StartCoroutine(c.mOwner, e2);
			c.mWait = y;
			if (y is WaitForSeconds w) c.mUntil = Time.sTime + w.mSeconds;
			else c.mFrame = Time.frameCount + 1;
		}
		static void Finish(Coroutine c) { c.mDone = true; sCoroutines.Remove(c); }
		internal static void RunCoroutines()
		{
			foreach (Coroutine c in sCoroutines.ToArray())
			{
				if (c.mDone) continue;
				if (!c.mOwner || !c.mOwner.mGo.activeInHierarchy) { Finish(c); continue; }
				object w = c.mWait;
				bool ready = w is WaitForSeconds ? Time.sTime + 1e-5 >= c.mUntil
					: w is Coroutine sub ? sub.mDone
					: w is AsyncOperation op ? op.isDone
					: Time.frameCount >= c.mFrame;
				if (ready) Advance(c);
			}
		}
		internal static void StopCoroutine(Coroutine c) { if (c != null) Finish(c); }
		internal static void StopCoroutines(MonoBehaviour mb, IEnumerator routine)
		{
			foreach (Coroutine c in sCoroutines.ToArray()) if (ReferenceEquals(c.mOwner, mb) && (routine == null || c.mRoutine == routine)) Finish(c);
		}

		internal static void Clear()
		{
			sDestroys.Clear();
			sInvokes.Clear();
			sToStart.Clear();
			foreach (Coroutine c in sCoroutines) c.mDone = true;
			sCoroutines.Clear();
		}
	}
}
