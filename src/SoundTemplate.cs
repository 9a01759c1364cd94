/*
 * Parses a sound table held as one string into a static dictionary of rows keyed by sound key, and
 * looks rows up by key. SetSerializeCsv stores the text and marks the table stale. Every lookup
 * calls Serialize first, which rebuilds the dictionary once for each new text. Rows are split on
 * "%-%" and fields on "%^%". A lookup built from several parts joins them with ":".
 */
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Row layout: key, ClipPath, IsLoop, Delay, volume. Sound2DKey2AudioProxy maps a sound key to
/// its clip through it.
/// </summary>
public class SoundTemplate
{
	public string key;
	public string ClipPath;
	public bool IsLoop;
	public float Delay;
	public float volume;
	static public void SetSerializeCsv (string csv)
	{
		sCSV = csv;
		sInitialized = false;
	}

	protected static void Serialize ()
	{
		if (sInitialized)
			return;
		// Set before parsing, so if a row throws part way, later lookups skip parsing until
		// SetSerializeCsv is called again.
		sInitialized = true;

		ConfigManager.Initialize ();
		msData.Clear ();
		string[] lArray0 = sCSV.Split (new string[] { "%-%" }, System.StringSplitOptions.None);
		foreach (string lStr in lArray0) {
			string[] lArray1 = lStr.Split (new string[] { "%^%" }, System.StringSplitOptions.None);
			SoundTemplate item = new SoundTemplate ();
			// A row with fewer than five fields throws here or below.
			item.key = lArray1 [0];
			item.ClipPath = lArray1 [1];
			// A field that fails to parse leaves false or 0. The invariant culture makes "0.5"
			// read the same under any locale.
			bool.TryParse (lArray1 [2], out item.IsLoop);
			float.TryParse (lArray1 [3], NumberStyles.Float, CultureInfo.InvariantCulture, out item.Delay);
			float.TryParse (lArray1 [4], NumberStyles.Float, CultureInfo.InvariantCulture, out item.volume);
			// Add throws on a duplicate key, so each key may appear in only one row.
			msData.Add (item.key, item);
		}
	}

	//模糊查询
	static public List<SoundTemplate> Lis (params object[] keys)
	{
		Serialize ();
		string lStr = "";
		foreach (object lKey in keys)
			lStr += lKey.ToString () + ":";
		List<SoundTemplate> lResult = new List<SoundTemplate> ();
		foreach (KeyValuePair<string, SoundTemplate> lPair in msData) {
			// Appending ":" to both sides makes the prefix match whole parts: Lis("a") matches "a"
			// and "a:b" but not "ab".
			if ((lPair.Key.ToString () + ":").StartsWith (lStr))
				lResult.Add (lPair.Value);
		}
		return lResult;
	}
	//获得字典
	static public Dictionary<string, SoundTemplate> Dic ()
	{
		Serialize ();
		return msData;
	}
	//精确查询
	static public SoundTemplate Tem (params object[] keys)
	{
		Serialize ();
		// Parts are joined with ":", so Tem("a", 2) looks up "a:2". A key that is not found
		// returns null.
		string lStr = keys [0].ToString ();
		if (keys.Length > 1) {
			for (int i = 1; i < keys.Length; ++i)
				lStr += ":" + keys [i].ToString ();
		}
		SoundTemplate item = null;
		if (msData.TryGetValue (lStr.ToString (), out item))
			return item;
		return null;
	}

	protected static Dictionary<string, SoundTemplate> msData = new Dictionary<string, SoundTemplate> ();
	protected static string sCSV = "";
	protected static bool sInitialized;
}
