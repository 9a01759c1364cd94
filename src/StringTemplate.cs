/*
 * Parses a text table held as one string ("%-%" between rows, "%^%" between fields) into a static
 * key-to-row dictionary. It works the same way as the sound table: SetSerializeCsv marks the table
 * stale, and the first lookup after that reparses it.
 */
using System.Collections.Generic;

/// <summary>
/// Row layout: key, text. ConfigManager loads the Chinese or the English table.
/// </summary>
public class StringTemplate
{
	public string key;
	public string text;
	static public void SetSerializeCsv (string csv)
	{
		sCSV = csv;
		sInitialized = false;
	}

	protected static void Serialize ()
	{
		if (sInitialized)
			return;
		// Set before parsing, so a row that throws stops the rebuild and is not retried until
		// SetSerializeCsv.
		sInitialized = true;

		ConfigManager.Initialize ();
		msData.Clear ();
		string[] lArray0 = sCSV.Split (new string[] { "%-%" }, System.StringSplitOptions.None);
		foreach (string lStr in lArray0) {
			string[] lArray1 = lStr.Split (new string[] { "%^%" }, System.StringSplitOptions.None);
			StringTemplate item = new StringTemplate ();
			item.key = lArray1 [0];
			item.text = lArray1 [1];
			// Add throws on a duplicate key, and a row without a second field throws above.
			msData.Add (item.key, item);
		}
	}

	//模糊查询
	static public List<StringTemplate> Lis (params object[] keys)
	{
		Serialize ();
		string lStr = "";
		foreach (object lKey in keys)
			lStr += lKey.ToString () + ":";
		List<StringTemplate> lResult = new List<StringTemplate> ();
		foreach (KeyValuePair<string, StringTemplate> lPair in msData) {
			// The trailing ":" limits matches to whole parts: Lis("@1") matches "@1" but not
			// "@10".
			if ((lPair.Key.ToString () + ":").StartsWith (lStr))
				lResult.Add (lPair.Value);
		}
		return lResult;
	}
	//获得字典
	static public Dictionary<string, StringTemplate> Dic ()
	{
		Serialize ();
		return msData;
	}
	//精确查询
	static public StringTemplate Tem (params object[] keys)
	{
		Serialize ();
		// Tem("a", 2) looks up "a:2", and a missing key returns null, so callers reading .text
		// need the key to exist.
		string lStr = keys [0].ToString ();
		if (keys.Length > 1) {
			for (int i = 1; i < keys.Length; ++i)
				lStr += ":" + keys [i].ToString ();
		}
		StringTemplate item = null;
		if (msData.TryGetValue (lStr.ToString (), out item))
			return item;
		return null;
	}

	protected static Dictionary<string, StringTemplate> msData = new Dictionary<string, StringTemplate> ();
	protected static string sCSV = "";
	protected static bool sInitialized;
}
