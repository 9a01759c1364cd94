/*
 * Parses the map table into a static dictionary keyed by its first field, deferring the work until
 * a query runs Serialize after SetSerializeCsv. Each row mixes invariant-culture floats, integers,
 * strings and two bools in a fixed column order, so inserting a column means shifting every later
 * index. Lis returns all rows whose key starts with the given colon-joined parts, while Tem
 * returns the row whose key equals them, or null.
 */
using System.Collections.Generic;
using System.Globalization;

public class MapTemplate
{
	public string key;
	public float CamareOffectX;
	public float CamareOffectZ;
	public float CamareHeigth;
	public int AICount;
	public string BGMKey;
	public string Building;
	public bool IsHaveAnimator;
	public string AnimatorName;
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
			MapTemplate item = new MapTemplate ();
			item.key = lArray1 [0];
			// The table writes dot decimals, so they are read the same on every device language.
			float.TryParse (lArray1 [1], NumberStyles.Float, CultureInfo.InvariantCulture, out item.CamareOffectX);
			float.TryParse (lArray1 [2], NumberStyles.Float, CultureInfo.InvariantCulture, out item.CamareOffectZ);
			float.TryParse (lArray1 [3], NumberStyles.Float, CultureInfo.InvariantCulture, out item.CamareHeigth);
			int.TryParse (lArray1 [4], out item.AICount);
			item.BGMKey = lArray1 [5];
			item.Building = lArray1 [6];
			// IsHaveAnimator and Default stay false unless the cell parses as a boolean, such as
			// "True" or "false".
			bool.TryParse (lArray1 [7], out item.IsHaveAnimator);
			item.AnimatorName = lArray1 [8];
			bool.TryParse (lArray1 [9], out item.Default);
			msData.Add (item.key, item);
		}
	}

	//模糊查询
	static public List<MapTemplate> Lis (params object[] keys)
	{
		Serialize ();
		string lStr = "";
		foreach (object lKey in keys)
			lStr += lKey.ToString () + ":";
		List<MapTemplate> lResult = new List<MapTemplate> ();
		foreach (KeyValuePair<string, MapTemplate> lPair in msData) {
			if ((lPair.Key.ToString () + ":").StartsWith (lStr))
				lResult.Add (lPair.Value);
		}
		return lResult;
	}
	//获得字典
	static public Dictionary<string, MapTemplate> Dic ()
	{
		Serialize ();
		return msData;
	}
	//精确查询
	static public MapTemplate Tem (params object[] keys)
	{
		Serialize ();
		// Tem reads keys[0] unconditionally, so calling it with no arguments throws. Tem(1, 2)
		// looks up exactly "1:2".
		string lStr = keys [0].ToString ();
		if (keys.Length > 1) {
			for (int i = 1; i < keys.Length; ++i)
				lStr += ":" + keys [i].ToString ();
		}
		MapTemplate item = null;
		if (msData.TryGetValue (lStr.ToString (), out item))
			return item;
		return null;
	}

	protected static Dictionary<string, MapTemplate> msData = new Dictionary<string, MapTemplate> ();
	protected static string sCSV = "";
	protected static bool sInitialized;
}
