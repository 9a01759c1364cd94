/*
 * Parses the color table into a static dictionary keyed by the first field, through the same lazy
 * path as the other templates. SetSerializeCsv stores the text and clears the flag, and Lis, Dic
 * and Tem each parse on demand first. Five of the six fields are kept as raw strings; only Default
 * is converted.
 */
using System.Collections.Generic;

public class ColorTemplate
{
	public string key;
	public string ButtonName;
	public string UnclockID;
	public string ColorData;
	public string Color;
	public bool Default;
	static public void SetSerializeCsv (string csv)
	{
		sCSV = csv;
		sInitialized = false;
	}

	protected static void Serialize ()
	{
		if (sInitialized)
			return;
		sInitialized = true;

		ConfigManager.Initialize ();
		msData.Clear ();
		string[] lArray0 = sCSV.Split (new string[] { "%-%" }, System.StringSplitOptions.None);
		foreach (string lStr in lArray0) {
			string[] lArray1 = lStr.Split (new string[] { "%^%" }, System.StringSplitOptions.None);
			ColorTemplate item = new ColorTemplate ();
			item.key = lArray1 [0];
			item.ButtonName = lArray1 [1];
			item.UnclockID = lArray1 [2];
			item.ColorData = lArray1 [3];
			item.Color = lArray1 [4];
			// Any value bool.TryParse rejects, such as an empty field, leaves Default false.
			bool.TryParse (lArray1 [5], out item.Default);
			msData.Add (item.key, item);
		}
	}

	//模糊查询
	static public List<ColorTemplate> Lis (params object[] keys)
	{
		Serialize ();
		string lStr = "";
		foreach (object lKey in keys)
			lStr += lKey.ToString () + ":";
		List<ColorTemplate> lResult = new List<ColorTemplate> ();
		foreach (KeyValuePair<string, ColorTemplate> lPair in msData) {
			// Appending ":" to both sides turns this into a whole-part prefix test: Lis("a")
			// builds "a:", which matches keys "a" and "a:2" but not "ab".
			if ((lPair.Key.ToString () + ":").StartsWith (lStr))
				lResult.Add (lPair.Value);
		}
		return lResult;
	}
	//获得字典
	static public Dictionary<string, ColorTemplate> Dic ()
	{
		Serialize ();
		return msData;
	}
	//精确查询
	static public ColorTemplate Tem (params object[] keys)
	{
		Serialize ();
		string lStr = keys [0].ToString ();
		if (keys.Length > 1) {
			for (int i = 1; i < keys.Length; ++i)
				lStr += ":" + keys [i].ToString ();
		}
		ColorTemplate item = null;
		if (msData.TryGetValue (lStr.ToString (), out item))
			return item;
		return null;
	}

	protected static Dictionary<string, ColorTemplate> msData = new Dictionary<string, ColorTemplate> ();
	protected static string sCSV = "";
	protected static bool sInitialized;
}
