// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): Resources, SceneManager, the JSON
// view/scene loader and Instantiate's deep clone. Views and scenes are plain JSON files (format in the README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		// By exact path: the game loads both "Gold/Gold" (a coin) and "gold/gold" (an effect).
		static readonly Dictionary<string, Object> sCache = new Dictionary<string, Object>();
		static Dictionary<string, string> sIndex;
		// The game's src/ folder, recorded by Game.csproj at build time.
		internal static readonly string Assets = typeof(Resources).Assembly.GetCustomAttributes<System.Reflection.AssemblyMetadataAttribute>().First(a => a.Key == "AssetsFolder").Value;
		internal static string Root { get { return Path.Combine(Assets, "Resources"); } }
		internal static void Clear() { sCache.Clear(); sIndex = null; }

		// Unity's resource paths ignore case; so does this.
		internal static string FindFile(string path, string ext)
		{
			string f = Path.Combine(Root, path + ext);
			if (File.Exists(f)) return f;
			if (sIndex == null)
			{
				sIndex = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				if (Directory.Exists(Root))
					foreach (string file in Directory.GetFiles(Root, "*", SearchOption.AllDirectories))
						sIndex[Path.GetRelativePath(Root, file).Replace('\\', '/')] = file;
			}
			return sIndex.TryGetValue(path + ext, out f) ? f : null;
		}

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			bool view = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
			string text = null;
			if (type == typeof(TextAsset)) foreach (string ext in new[] { ".txt", ".json", ".csv", ".bytes" }) text = text ?? FindFile(path, ext);
			else if (type == typeof(Object)) text = FindFile(path, ".txt");
			if (text != null) { type = typeof(TextAsset); view = false; }
			string key = (view ? "GameObject" : type.FullName) + ":" + path;
			if (!sCache.TryGetValue(key, out Object o) || !o)
			{
				o = LoadNew(path, type, view, text);
				if (o == null) return null;
				sCache[key] = o;
			}
			return view && type != typeof(Object) && type != typeof(GameObject) ? ((GameObject)o).GetComponent(type) : o;
		}
		static Object LoadNew(string path, Type type, bool view, string textFile)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (textFile != null) return new TextAsset(File.ReadAllText(textFile)) { name = name };
			if (type == typeof(TextAsset)) return null;
			if (view || typeof(ScriptableObject).IsAssignableFrom(type))
			{
				string f = FindFile(path, ".json");
				if (f == null) return null;
				using (JsonDocument doc = Loader.Parse(f))
				{
					if (view) return Loader.Build(new[] { doc.RootElement }, name)[0];
					var so = (ScriptableObject)Activator.CreateInstance(type, true);
					so.name = name;
					Loader.SetMembers(so, doc.RootElement, null);
					return ScriptableObject.Wake(so);
				}
			}
			if (type.IsAbstract) return null;
			// Art is not shipped: a blank placeholder of the asked type, named after the path.
			var ph = (Object)Activator.CreateInstance(type, true);
			// Unity's Resources.Load returns null when nothing is at the path, but here any
			// non-abstract type that has no text or JSON file still gives a fresh instance.
			ph.name = name;
			return ph;
		}
		public static void UnloadAsset(Object asset)
		{
			// Only the cache entries that hold this asset are dropped; the object itself is left
			// as it is, whereas Unity unloads the asset's data from memory.
			foreach (var kv in new List<KeyValuePair<string, Object>>(sCache)) if (ReferenceEquals(kv.Value, asset)) sCache.Remove(kv.Key);
		}
		/// <summary>
		/// Nothing is freed here: the operation comes back already done, whereas Unity unloads
		/// unreferenced assets in the background and only finishes later.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	// Builds views and scene objects from JSON outside the world (no messages), then sets their fields.
	internal static class Loader
	{
		static Dictionary<string, Type> sTypes;
		static List<GameObject> sRoots;
		internal static JsonDocument Parse(string file)
		{
			return JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
		}
		static Type FindType(string name)
		{
			if (sTypes == null)
			{
				sTypes = new Dictionary<string, Type>();
				foreach (Type t in typeof(Loader).Assembly.GetTypes())
					if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters && (!sTypes.ContainsKey(t.Name) || t.Namespace == null))
						sTypes[t.Name] = t;
			}
			return sTypes.TryGetValue(name, out Type r) ? r : null;
		}

		internal static List<GameObject> Build(IEnumerable<JsonElement> views, string defaultName = "GameObject")
		{
			var todo = new List<(object, JsonElement, GameObject)>();
			var roots = new List<GameObject>();
			List<GameObject> saved = sRoots;
			Engine.sDetached++;
			try
			{
				foreach (JsonElement v in views) roots.Add(Create(v, null, null, todo, defaultName));
				sRoots = roots;
				foreach (var (target, json, root) in todo) SetMembers(target, json, root);
			}
			finally { Engine.sDetached--; sRoots = saved; }
			return roots;
		}
		static GameObject Create(JsonElement v, Transform parent, GameObject root, List<(object, JsonElement, GameObject)> todo, string defaultName)
		{
			var go = new GameObject(v.TryGetProperty("name", out JsonElement e) ? e.GetString() : defaultName);
			root = root ?? go;
			if (v.TryGetProperty("active", out e)) go.mActive = e.GetBoolean();
			if (v.TryGetProperty("tag", out e)) go.tag = e.GetString();
			if (v.TryGetProperty("layer", out e)) go.layer = e.GetInt32();
			if (parent != null) { go.mTr.mParent = parent; parent.mChildren.Add(go.mTr); }
			var claimed = new List<Component>();
			if (v.TryGetProperty("components", out e))
				foreach (JsonElement cj in e.EnumerateArray())
				{
					Type t = FindType(cj.GetProperty("type").GetString());
					if (t == null) { Console.Error.WriteLine("[Loader] " + go.mName + ": no component type " + cj.GetProperty("type")); continue; }
					// Reuse a component already there (the Transform, one added by RequireComponent) once.
					Component c = go.mComps.Find(x => x.GetType() == t && !claimed.Contains(x)) ?? go.AddComponent(t);
					claimed.Add(c);
					todo.Add((c, cj, root));
				}
			Transform tr = go.mTr;
			if (v.TryGetProperty("position", out e)) tr.mPos = (Vector3)Convert(e, typeof(Vector3), root, null);
			if (v.TryGetProperty("rotation", out e)) tr.mRot = (Quaternion)Convert(e, typeof(Quaternion), root, null);
			if (v.TryGetProperty("scale", out e)) tr.mScale = (Vector3)Convert(e, typeof(Vector3), root, null);
			if (v.TryGetProperty("children", out e))
				foreach (JsonElement ch in e.EnumerateArray()) Create(ch, go.mTr, root, todo, "GameObject");
			return go;
		}

		internal static void SetMembers(object target, JsonElement obj, GameObject root)
		{
			foreach (JsonProperty p in obj.EnumerateObject())
			{
				if (p.Name == "type") continue;
				try { SetMember(target, p.Name, p.Value, root); }
				catch (Exception ex) { Console.Error.WriteLine("[Loader] " + target.GetType().Name + "." + p.Name + ": " + ex.Message); }
			}
		}
		static void SetMember(object target, string name, JsonElement v, GameObject root)
		{
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, all);
				if (f != null) { f.SetValue(target, Convert(v, f.FieldType, root, f.GetValue(target))); return; }
				PropertyInfo p = t.GetProperty(name, all);
				if (p != null && p.CanWrite) { p.SetValue(target, Convert(v, p.PropertyType, root, p.CanRead ? p.GetValue(target) : null)); return; }
			}
			throw new Exception("no such field or settable property");
		}

		static float[] Floats(JsonElement v)
		{
			var r = new float[v.GetArrayLength()];
			int i = 0;
			foreach (JsonElement e in v.EnumerateArray()) r[i++] = e.GetSingle();
			return r;
		}
		static float At(float[] f, int i, float d) { return i < f.Length ? f[i] : d; }
		internal static object Convert(JsonElement v, Type t, GameObject root, object existing)
		{
			switch (v.ValueKind)
			{
				case JsonValueKind.Null: return null;
				case JsonValueKind.True: case JsonValueKind.False: return v.GetBoolean();
				case JsonValueKind.String:
					if (t.IsEnum) return Enum.Parse(t, v.GetString(), true);
					return t == typeof(string) || t == typeof(object) ? v.GetString() : System.Convert.ChangeType(v.GetString(), t, CultureInfo.InvariantCulture);
				case JsonValueKind.Number:
					if (t.IsEnum) return Enum.ToObject(t, v.GetInt32());
					if (t == typeof(LayerMask)) return (LayerMask)v.GetInt32();
					return System.Convert.ChangeType(v.GetDouble(), t == typeof(object) ? typeof(double) : t, CultureInfo.InvariantCulture);
				case JsonValueKind.Array:
					if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Vector4) || t == typeof(Quaternion) || t == typeof(Color) || t == typeof(Rect))
					{
						float[] f = Floats(v);
						float x = At(f, 0, 0f), y = At(f, 1, 0f), z = At(f, 2, 0f), w = At(f, 3, 0f);
						if (t == typeof(Vector2)) return new Vector2(x, y);
						if (t == typeof(Vector3)) return new Vector3(x, y, z);
						if (t == typeof(Vector4)) return new Vector4(x, y, z, w);
						if (t == typeof(Quaternion)) return Quaternion.Euler(x, y, z);
						if (t == typeof(Rect)) return new Rect(x, y, z, w);
						return new Color(x, y, z, At(f, 3, 1f));
					}
					if (t.IsArray)
					{
						var arr = Array.CreateInstance(t.GetElementType(), v.GetArrayLength());
						int i = 0;
						foreach (JsonElement e in v.EnumerateArray()) arr.SetValue(Convert(e, t.GetElementType(), root, null), i++);
						return arr;
					}
					var list = (IList)Activator.CreateInstance(t);
					Type et = t.IsGenericType ? t.GetGenericArguments()[0] : typeof(object);
					foreach (JsonElement e in v.EnumerateArray()) list.Add(Convert(e, et, root, null));
					return list;
				default:
					if (v.TryGetProperty("ref", out JsonElement r)) return Ref(r.GetString(), t, root);
					if (v.TryGetProperty("res", out r)) return Resources.Load(r.GetString(), t);
					object o = existing != null && !(existing is Object) ? existing : Cloner.New(t);
					SetMembers(o, v, root);
					return o;
			}
		}
		// "a/b" is relative to the view's root ("" = the root); "/A/b" starts at the scene object named A.
		static object Ref(string path, Type t, GameObject root)
		{
			GameObject go = null;
			if (path.StartsWith("/"))
			{
				string[] parts = path.Substring(1).Split(new[] { '/' }, 2);
				GameObject top = sRoots?.Find(g => g.mName == parts[0]);
				go = top == null ? null : parts.Length == 1 ? top : top.mTr.Find(parts[1])?.mGo;
			}
			else go = path.Length == 0 ? root : root?.mTr.Find(path)?.mGo;
			if (go == null) throw new Exception("no object at " + path);
			if (t.IsAssignableFrom(typeof(GameObject))) return go;
			Component c = go.GetComponent(t);
			if (c == null) throw new Exception("no " + t.Name + " on " + path);
			return c;
		}
	}

	// Object.Instantiate: a deep copy of a live object or a view; references inside the copy point into the copy.
	internal static class Cloner
	{
		internal static object New(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}
		internal static Object Clone(Object original, Transform parent, bool stays, bool pose, Vector3 pos, Quaternion rot)
		{
			GameObject src = original as GameObject ?? (original as Component)?.mGo;
			if (src == null)
			{
				Object o = original.CloneRaw();
				o.mDestroyed = false;
				o.mName = original.mName + "(Clone)";
				return o;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy;
			Engine.sDetached++;
			try
			{
				copy = CopyTree(src, null, map);
				foreach (var kv in new List<KeyValuePair<object, object>>(map))
					if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, map);
				copy.mName = src.mName + "(Clone)";
				Transform t = copy.mTr;
				if (pose) { t.mPos = pos; t.mRot = rot; }
				else if (stays) { t.mPos = src.mTr.position; t.mRot = src.mTr.rotation; }
				if (parent != null) t.SetParent(parent, stays);
			}
			finally { Engine.sDetached--; }
			if (parent == null || parent.mGo.mInWorld) Engine.Attach(copy);
			return (Object)map[original];
		}
		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var go = new GameObject(src.mName) { tag = src.tag, layer = src.layer, mActive = src.mActive };
			map[src] = go;
			if (src.mTr is RectTransform) go.AddComponent(typeof(RectTransform));
			go.mTr.CopyFrom(src.mTr);
			map[src.mTr] = go.mTr;
			if (parent != null) { go.mTr.mParent = parent; parent.mChildren.Add(go.mTr); }
			foreach (Component c in src.mComps)
			{
				if (c is Transform || c.mDestroyed) continue;
				var n = (Component)New(c.GetType());
				n.mGo = go;
				if (c is Behaviour b) ((Behaviour)n).mEnabled = b.mEnabled;
				go.mComps.Add(n);
				map[c] = n;
			}
			foreach (Transform ch in src.mTr.mChildren) if (!ch.mGo.mDestroyed) CopyTree(ch.mGo, go.mTr, map);
			return go;
		}

		// Game classes copy what Unity serializes (public or [SerializeField], not [NonSerialized]); the engine's own
		// classes copy all their fields. Delegates and non-list collections of game classes are left as constructed.
		static bool IsEngine(Type t) { string ns = t.Namespace; return ns != null && (ns.StartsWith("UnityEngine") || ns.StartsWith("DG")); }
		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				bool engine = IsEngine(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || !engine && (f.IsInitOnly || !f.IsPublic && !f.IsDefined(typeof(SerializeField), false))) continue;
					if (Copy(f.GetValue(from), engine, map, out object v)) f.SetValue(to, v);
				}
			}
		}
		static readonly Dictionary<Type, bool> sPlain = new Dictionary<Type, bool>();
		static bool Plain(Type t)
		{
			if (t.IsPrimitive || t.IsEnum) return true;
			if (!t.IsValueType) return false;
			if (sPlain.TryGetValue(t, out bool p)) return p;
			sPlain[t] = true;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) if (!Plain(f.FieldType)) p = sPlain[t] = false;
			return sPlain[t];
		}
		static bool Copy(object v, bool engine, Dictionary<object, object> map, out object r)
		{
			r = v;
			if (v == null || v is string || v is Type) return true;
			if (v is Delegate) return false;
			if (v is Object o) { if (map.TryGetValue(o, out object m)) r = m; return true; }
			Type t = v.GetType();
			if (Plain(t)) return true;
			if (map.TryGetValue(v, out object done)) { r = done; return true; }
			if (t.IsValueType) { CopyFields(v, v, map); return true; }
			if (t.IsArray)
			{
				var a = (Array)v;
				var n = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = n;
				for (int i = 0; i < a.Length; i++) { if (!Copy(a.GetValue(i), engine, map, out object e)) return false; n.SetValue(e, i); }
				r = n;
				return true;
			}
			if (v is IList list && t.IsGenericType)
			{
				var n = (IList)New(t);
				map[v] = n;
				foreach (object e in list) { if (!Copy(e, engine, map, out object x)) return false; n.Add(x); }
				r = n;
				return true;
			}
			if (v is IDictionary d)
			{
				if (!engine) return false;
				var n = (IDictionary)New(t);
				map[v] = n;
				foreach (DictionaryEntry kv in d) { if (!Copy(kv.Value, engine, map, out object x)) return false; n[kv.Key] = x; }
				r = n;
				return true;
			}
			if (t.Namespace != null && t.Namespace.StartsWith("System") || !engine && !t.IsDefined(typeof(SerializableAttribute), false)) return false;
			object c = New(t);
			map[v] = c;
			CopyFields(v, c, map);
			r = c;
			return true;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// Only the name is carried, unlike Unity's Scene, which also exposes the build index, path,
	/// load state and root objects.
	/// </summary>
	public struct Scene
	{
		internal string mName;
		public string name { get { return mName; } }
	}

	// Scenes/<name>.json: { "objects": [ view, ... ] }. A load happens at the end of the frame, as in Unity.
	public static class SceneManager
	{
		static string sActive, sPending;
		/// <summary>
		/// The name is null until the first scene has loaded, while in Unity there is always an
		/// active scene.
		/// </summary>
		public static Scene GetActiveScene() { return new Scene { mName = sActive }; }
		/// <summary>
		/// Only a scene name is accepted here, unlike Unity, which also takes a build index and a
		/// load mode. A second call before the frame ends overwrites the pending name, so only the
		/// last name given is loaded.
		/// </summary>
		public static void LoadScene(string sceneName) { sPending = sceneName; }
		internal static void Clear() { sActive = sPending = null; }
		internal static void RunPending()
		{
			if (sPending == null) return;
			string name = sPending;
			sPending = null;
			try { LoadNow(name); } catch (Exception e) { Engine.Report(e); }
		}
		internal static void LoadNow(string sceneName)
		{
			string file = Path.Combine(Resources.Assets, "Scenes", sceneName + ".json");
			if (!File.Exists(file)) throw new FileNotFoundException("Scene '" + sceneName + "' couldn't be loaded", file);
			using (JsonDocument doc = Loader.Parse(file))
			{
				foreach (GameObject go in EngineHost.Roots) if (!go.mDontDestroy) Engine.DestroyNow(go);
				sActive = sceneName;
				var objects = new List<JsonElement>();
				foreach (JsonElement e in doc.RootElement.GetProperty("objects").EnumerateArray()) objects.Add(e);
				foreach (GameObject go in Loader.Build(objects)) Engine.Attach(go);
			}
		}
	}
}
