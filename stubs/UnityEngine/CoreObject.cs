// Stand-in for the Unity engine (UnityEngine): Object (Unity null semantics), GameObject, Component, Behaviour,
// MonoBehaviour, ScriptableObject, TextAsset, coroutine yield types, SendMessage. Plain, only what src/ calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int sNextId;
		internal int mId = ++sNextId;
		internal string mName = "";
		internal bool mDestroyed;

		public string name
		{
			get { return this is Component c ? c.mGo.mName : mName; }
			set { if (this is Component c) c.mGo.mName = value; else mName = value; }
		}
		public int GetInstanceID() { return mId; }
		internal Object CloneRaw() { var o = (Object)MemberwiseClone(); o.mId = ++sNextId; return o; }

		static bool Alive(Object o) { return (object)o != null && !o.mDestroyed; }
		public static implicit operator bool(Object o) { return Alive(o); }
		public static bool operator ==(Object a, Object b)
		{
			if ((object)a == null) return !Alive(b);
			if ((object)b == null) return !Alive(a);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ob ? this == ob : o == null && !Alive(this); }
		public override int GetHashCode() { return mId; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.mGo;
			// This stub marks the whole hierarchy from its root down, even when target sits under
			// a parent; Unity applies DontDestroyOnLoad only to root GameObjects and logs a
			// warning for the others.
			if (go != null) go.mTr.root.mGo.SetDontDestroy(true);
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, true, false, default, default); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, false, false, default, default); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Cloner.Clone(original, parent, worldPositionStays, false, default, default); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, null, true, true, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, true, true, position, rotation); }

		public static Object FindObjectOfType(Type type) { Object[] all = FindObjectsOfType(type); return all.Length > 0 ? all[0] : null; }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var r = new List<Object>();
			foreach (GameObject go in Engine.World)
			{
				if (!go.activeInHierarchy) continue;
				if (type == typeof(GameObject)) r.Add(go);
				else foreach (Component c in go.mComps) if (type.IsInstanceOfType(c)) r.Add(c);
			}
			return r.ToArray();
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> mComps = new List<Component>();
		internal Transform mTr;
		internal bool mActive = true, mInWorld, mDontDestroy;
		/// <summary>
		/// The tag is a plain field, so any string can be set and compared here; Unity logs an
		/// error when a tag that is not defined in the project is assigned or passed to CompareTag.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			mName = name;
			mTr = new Transform { mGo = this };
			mComps.Add(mTr);
			if (Engine.sDetached == 0) { mInWorld = true; Engine.World.Add(this); }
			foreach (Type t in components) AddComponent(t);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return mTr; } }
		public bool activeSelf { get { return mActive; } }
		public bool activeInHierarchy
		{
			get
			{
				if (!mInWorld || mDestroyed) return false;
				for (Transform t = mTr; t != null; t = t.mParent) if (!t.mGo.mActive) return false;
				return true;
			}
		}
		public void SetActive(bool value)
		{
			if (mActive == value) return;
			Engine.ChangeActive(this, () => mActive = value);
		}
		public bool CompareTag(string t) { return tag == t; }
		internal void SetDontDestroy(bool v) { mDontDestroy = v; foreach (Transform c in mTr.mChildren) c.mGo.SetDontDestroy(v); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t)
		{
			if (t == typeof(Transform)) return mTr;
			if (t == typeof(RectTransform))
			{
				if (mTr is RectTransform) return mTr;
				var rt = new RectTransform();
				mTr.MoveTo(rt);
				return rt;
			}
			foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type need in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (need != null && GetComponent(need) == null) AddComponent(need);
			var c = (Component)Activator.CreateInstance(t, true);
			c.mGo = this;
			mComps.Add(c);
			if (activeInHierarchy) Engine.Activate(c);
			return c;
		}

		public T GetComponent<T>() { foreach (Component c in mComps) if (c is T t) return t; return default; }
		public Component GetComponent(Type type) { foreach (Component c in mComps) if (type.IsInstanceOfType(c)) return c; return null; }
		public T[] GetComponents<T>() { return Cast<T>(Collect(typeof(T), false, false, false)); }
		public Component[] GetComponents(Type type) { return Collect(type, false, false, false).ToArray(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component GetComponentInChildren(Type type, bool includeInactive = false) { var l = Collect(type, true, includeInactive, true); return l.Count > 0 ? l[0] : null; }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Cast<T>(Collect(typeof(T), true, includeInactive, false)); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Collect(type, true, includeInactive, false).ToArray(); }
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		/// <summary>
		/// This stub checks every ancestor whether it is active or not; Unity's
		/// GetComponentInParent skips inactive GameObjects unless it is asked to include them.
		/// </summary>
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = mTr; t != null; t = t.mParent) { Component c = t.mGo.GetComponent(type); if (c != null) return c; }
			return null;
		}
		static T[] Cast<T>(List<Component> l) { var r = new T[l.Count]; for (int i = 0; i < r.Length; i++) r[i] = (T)(object)l[i]; return r; }
		internal List<Component> Collect(Type type, bool deep, bool inactive, bool first)
		{
			var r = new List<Component>();
			Walk(this, type, deep, inactive || !mInWorld, first, r);
			return r;
		}
		static void Walk(GameObject go, Type type, bool deep, bool inactive, bool first, List<Component> r)
		{
			if (!inactive && !go.activeInHierarchy) return;
			foreach (Component c in go.mComps) { if (type.IsInstanceOfType(c)) { r.Add(c); if (first) return; } }
			if (!deep) return;
			foreach (Transform ch in go.mTr.mChildren) { Walk(ch.mGo, type, true, inactive, first, r); if (first && r.Count > 0) return; }
		}

		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.World)
			{
				if (go.mName != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
				Transform t = go.mTr;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--) { t = t.mParent; ok = t != null && t.mGo.mName == parts[i]; }
				if (ok && (!rooted || t.mParent == null)) return go;
			}
			return null;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool got = false;
			foreach (Component c in mComps.ToArray()) if (c is MonoBehaviour && !c.mDestroyed) got |= Engine.Send(c, methodName, value);
			if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object
	{
		internal GameObject mGo;
		internal bool mAwoken, mStarted, mEnabledSent;
		internal Msg[] mHot;
		public GameObject gameObject { get { return mGo; } }
		public Transform transform { get { return mGo.mTr; } }
		public string tag { get { return mGo.tag; } set { mGo.tag = value; } }
		public bool CompareTag(string t) { return mGo.tag == t; }
		public T GetComponent<T>() { return mGo.GetComponent<T>(); }
		public Component GetComponent(Type type) { return mGo.GetComponent(type); }
		public T[] GetComponents<T>() { return mGo.GetComponents<T>(); }
		public Component[] GetComponents(Type type) { return mGo.GetComponents(type); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return mGo.GetComponentInChildren<T>(includeInactive); }
		public Component GetComponentInChildren(Type type, bool includeInactive = false) { return mGo.GetComponentInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return mGo.GetComponentsInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return mGo.GetComponentsInChildren(type, includeInactive); }
		public T GetComponentInParent<T>() { return mGo.GetComponentInParent<T>(); }
		public Component GetComponentInParent(Type type) { return mGo.GetComponentInParent(type); }
		public void SendMessage(string methodName) { mGo.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { mGo.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { mGo.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { mGo.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		internal bool mEnabled = true;
		public bool enabled
		{
			get { return mEnabled; }
			set { if (mEnabled != value) { mEnabled = value; Engine.EnabledChanged(this); } }
		}
		public bool isActiveAndEnabled { get { return mEnabled && mGo.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Engine.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
		public bool IsInvoking() { return Engine.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutine(routine); }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, routine); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }
		public static void print(object message) { Debug.Log(message); }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type) { return Wake((ScriptableObject)Activator.CreateInstance(type, true)); }
		internal static ScriptableObject Wake(ScriptableObject so) { Engine.Send(so, "Awake", null); Engine.Send(so, "OnEnable", null); return so; }
	}

	public class TextAsset : Object
	{
		readonly string mText;
		public TextAsset() : this("") { }
		public TextAsset(string text) { mText = text; }
		public string text { get { return mText; } }
		/// <summary>
		/// The text is encoded as UTF-8 anew on each call; for an imported asset, Unity returns the
		/// file's raw bytes, which need not be the UTF-8 form of text.
		/// </summary>
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(mText); } }
		public override string ToString() { return mText; }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float mSeconds; public WaitForSeconds(float seconds) { mSeconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour mOwner;
		internal IEnumerator mRoutine;
		internal object mWait;
		internal double mUntil;
		internal int mFrame;
		internal bool mDone;
	}
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public int priority;
	}

	// Inspector and editor attributes: markers only.
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
	[AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string menuName, fileName; public int order; }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}
}

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class FormerlySerializedAsAttribute : System.Attribute
	{
		public string oldName { get; }
		public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
	}
}
