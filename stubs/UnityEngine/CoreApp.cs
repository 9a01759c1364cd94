// Stand-in for the Unity engine (UnityEngine): Debug, Random, PlayerPrefs (a JSON file), Application, Input,
// Screen (1080 x 1920), Camera (a plain projection), QualitySettings and their enums. Only what src/ calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public class Logger
	{
		public bool logEnabled = true;
	}

	public static class Debug
	{
		public static Logger unityLogger { get; } = new Logger();
		static void Out(string prefix, object m) { if (unityLogger.logEnabled) Console.WriteLine(prefix + m); }
		public static void Log(object message) { Out("", message); }
		/// <summary>
		/// The context argument is ignored, while Unity uses it to point out that object in the
		/// Editor when the message is selected.
		/// </summary>
		public static void Log(object message, Object context) { Out("", message); }
		public static void LogWarning(object message) { Out("[Warning] ", message); }
		public static void LogError(object message) { Out("[Error] ", message); }
	}

	public static class Random
	{
		static System.Random sRng = new System.Random();
		public static int Range(int min, int max) { return max <= min ? min : sRng.Next(min, max); }
		/// <summary>
		/// Max itself never comes out here, since NextDouble stays below 1, and value never gives
		/// 1, while Unity's float Range and value include both ends.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)sRng.NextDouble() * (max - min); }
		public static float value { get { return (float)sRng.NextDouble(); } }
	}

	// Kept in a JSON file: GAME_PREFS, else PlayerPrefs.json in the current directory; written on every change.
	public static class PlayerPrefs
	{
		static string sPath;
		static Dictionary<string, object> sData;
		static readonly JsonSerializerOptions sJson = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		public static string FilePath
		{
			get
			{
				if (sPath == null) { string e = Environment.GetEnvironmentVariable("GAME_PREFS"); sPath = Path.GetFullPath(string.IsNullOrEmpty(e) ? "PlayerPrefs.json" : e); }
				return sPath;
			}
			set { sPath = value == null ? null : Path.GetFullPath(value); sData = null; }
		}
		internal static void Forget() { sData = null; }
		static Dictionary<string, object> Data
		{
			get
			{
				if (sData != null) return sData;
				sData = new Dictionary<string, object>();
				if (!File.Exists(FilePath)) return sData;
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
					foreach (JsonProperty p in doc.RootElement.EnumerateObject())
					{
						if (p.Value.ValueKind == JsonValueKind.String) sData[p.Name] = p.Value.GetString();
						else if (p.Value.ValueKind == JsonValueKind.Number)
							sData[p.Name] = p.Value.GetRawText().IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && p.Value.TryGetInt32(out int i) ? i : (object)p.Value.GetSingle();
					}
				return sData;
			}
		}
		static void Write()
		{
			var sb = new StringBuilder("{");
			int n = 0;
			foreach (var kv in Data)
			{
				sb.Append(n++ == 0 ? "\n  " : ",\n  ").Append(JsonSerializer.Serialize(kv.Key, sJson)).Append(": ");
				if (kv.Value is float f)
				{
					string s = float.IsFinite(f) ? f.ToString("R", CultureInfo.InvariantCulture) : "0";
					sb.Append(s.IndexOfAny(new[] { '.', 'E' }) < 0 ? s + ".0" : s);
				}
				else if (kv.Value is int i) sb.Append(i.ToString(CultureInfo.InvariantCulture));
				else sb.Append(JsonSerializer.Serialize((string)kv.Value, sJson));
			}
			sb.Append("\n}\n");
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, sb.ToString());
		}
		public static void SetInt(string key, int value) { Data[key] = value; Write(); }
		public static void SetFloat(string key, float value) { Data[key] = value; Write(); }
		public static void SetString(string key, string value) { Data[key] = value ?? ""; Write(); }
		public static int GetInt(string key, int defaultValue = 0) { return Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return Data.TryGetValue(key, out object v) ? v is float f ? f : v is int i ? i : defaultValue : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void DeleteKey(string key) { if (Data.Remove(key)) Write(); }
		public static void Save() { Write(); }
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	public static class Application
	{
		/// <summary>
		/// The engine in these files never reads this field, because EngineHost always steps 1/60 s
		/// frames, while in Unity it sets the pace of the player.
		/// </summary>
		public static int targetFrameRate = -1;
		public static bool isPlaying { get { return true; } }
		// No network here.
		public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }
		public static SystemLanguage systemLanguage
		{
			get
			{
				// Only these nine languages are told apart, and any other culture comes out as
				// English, while Unity reports the device's own language.
				switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
				{
					case "zh": return SystemLanguage.Chinese;
					case "ja": return SystemLanguage.Japanese;
					case "ko": return SystemLanguage.Korean;
					case "fr": return SystemLanguage.French;
					case "de": return SystemLanguage.German;
					case "es": return SystemLanguage.Spanish;
					case "it": return SystemLanguage.Italian;
					case "pt": return SystemLanguage.Portuguese;
					case "ru": return SystemLanguage.Russian;
					default: return SystemLanguage.English;
				}
			}
		}
	}

	// No pointer input reaches the game this way: the host's touches go through the event system.
	public static class Input
	{
		public static bool multiTouchEnabled = true;
		public static bool GetKeyDown(string name) { return false; }
		public static float GetAxisRaw(string axisName) { return 0f; }
	}

	public static class Screen
	{
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
	}

	public enum ShadowQuality { Disable, HardOnly, All }
	public static class QualitySettings
	{
		public static int pixelLightCount = 4;
		public static ShadowQuality shadows = ShadowQuality.All;
		public static float shadowDistance = 150f;
	}

	// A plain pinhole camera over the whole screen: looks along its forward, fieldOfView is vertical.
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, farClipPlane = 1000f, orthographicSize = 5f, depth;
		public bool orthographic;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.World)
					if (go.tag == "MainCamera" && go.activeInHierarchy) { Camera c = go.GetComponent<Camera>(); if (c != null && c.mEnabled) return c; }
				return null;
			}
		}
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		float HalfHeight(float depth) { return orthographic ? orthographicSize : depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Transform t = transform;
			Vector3 l = Quaternion.Inverse(t.rotation) * (p - t.position);
			float h = HalfHeight(l.z);
			return new Vector3(0.5f + l.x / (h * aspect) * 0.5f, 0.5f + l.y / h * 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeight(v.z);
			Transform t = transform;
			return t.position + t.rotation * new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z);
		}
		public Vector3 ViewportToScreenPoint(Vector3 v) { return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
	}
}
