/*
 * Holds actor rows parsed from a delimited text table and answers lookups by key. SetSerializeCsv
 * stores the raw text and clears the parsed flag, and every query method first calls Serialize,
 * which rebuilds the shared static dictionary only while that flag is clear. Rows are split on
 * "%-%" and fields on "%^%", in the fixed order of the public fields. Keys made of several parts
 * are joined with ":"; Tem matches them exactly and Lis matches them as a prefix.
 */
using System.Collections.Generic;
using System.Globalization;

public class ActorTemplate
{
	public string key;
	public int ModelIndex;
	public string ModelName;
	public string ColorTemp;
	public bool Default;
	public float MoveSpeed;
	public float BombDistance;
	public float BombTime;
	public float Mass;
	public float MinMass;
	static public void SetSerializeCsv (string csv)
	{
		sCSV = csv;
		sInitialized = false;
	}

	protected static void Serialize ()
	{
		if (sInitialized)
			return;
		// The flag is set before ConfigManager.Initialize. On its first run, Initialize calls
		// SetSerializeCsv here and clears the flag again, so the text it loads is parsed now and
		// parsed once more on the next query.
		sInitialized = true;

		ConfigManager.Initialize ();
		msData.Clear ();
		string[] lArray0 = sCSV.Split (new string[] { "%-%" }, System.StringSplitOptions.None);
		foreach (string lStr in lArray0) {
			string[] lArray1 = lStr.Split (new string[] { "%^%" }, System.StringSplitOptions.None);
			ActorTemplate item = new ActorTemplate ();
			item.key = lArray1 [0];
			// A field that fails to parse is left as 0 or false. A row with fewer than ten fields
			// throws, and Add throws on a repeated key.
			int.TryParse (lArray1 [1], out item.ModelIndex);
			item.ModelName = lArray1 [2];
			item.ColorTemp = lArray1 [3];
			bool.TryParse (lArray1 [4], out item.Default);
			float.TryParse (lArray1 [5], NumberStyles.Float, CultureInfo.InvariantCulture, out item.MoveSpeed);
			float.TryParse (lArray1 [6], NumberStyles.Float, CultureInfo.InvariantCulture, out item.BombDistance);
			float.TryParse (lArray1 [7], NumberStyles.Float, CultureInfo.InvariantCulture, out item.BombTime);
			float.TryParse (lArray1 [8], NumberStyles.Float, CultureInfo.InvariantCulture, out item.Mass);
			float.TryParse (lArray1 [9], NumberStyles.Float, CultureInfo.InvariantCulture, out item.MinMass);
			msData.Add (item.key, item);
		}
	}

	//模糊查询
	static public List<ActorTemplate> Lis (params object[] keys)
	{
		Serialize ();
		string lStr = "";
		foreach (object lKey in keys)
			lStr += lKey.ToString () + ":";
		List<ActorTemplate> lResult = new List<ActorTemplate> ();
		foreach (KeyValuePair<string, ActorTemplate> lPair in msData) {
			if ((lPair.Key.ToString () + ":").StartsWith (lStr))
				lResult.Add (lPair.Value);
		}
		return lResult;
	}
	//获得字典
	static public Dictionary<string, ActorTemplate> Dic ()
	{
		Serialize ();
		return msData;
	}
	//精确查询
	static public ActorTemplate Tem (params object[] keys)
	{
		Serialize ();
		string lStr = keys [0].ToString ();
		if (keys.Length > 1) {
			for (int i = 1; i < keys.Length; ++i)
				lStr += ":" + keys [i].ToString ();
		}
		ActorTemplate item = null;
		if (msData.TryGetValue (lStr.ToString (), out item))
			return item;
		return null;
	}

	protected static Dictionary<string, ActorTemplate> msData = new Dictionary<string, ActorTemplate> ();
	protected static string sCSV = "";
	protected static bool sInitialized;
}
