/*
 * Parses the experience-level table into a static dictionary keyed by its first field. Parsing
 * happens lazily, on the first Lis, Dic or Tem call after SetSerializeCsv supplies the text. Six
 * numeric columns are read with int.TryParse and two are kept as strings.
 */
using System.Collections.Generic;

public class ExpTemplate
{
	public string key;
	public int Level;
	public int LastExp;
	public int MaxExp;
	public string GiftIcon;
	public string UnclockGift;
	public int Ds;
	public int Difficulty;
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
			ExpTemplate item = new ExpTemplate ();
			item.key = lArray1 [0];
			// int.TryParse here uses the current culture and writes 0 on failure, so a blank or
			// non-integer cell yields 0 rather than an error.
			int.TryParse (lArray1 [1], out item.Level);
			int.TryParse (lArray1 [2], out item.LastExp);
			int.TryParse (lArray1 [3], out item.MaxExp);
			item.GiftIcon = lArray1 [4];
			item.UnclockGift = lArray1 [5];
			int.TryParse (lArray1 [6], out item.Ds);
			int.TryParse (lArray1 [7], out item.Difficulty);
			msData.Add (item.key, item);
		}
	}

	//模糊查询
	static public List<ExpTemplate> Lis (params object[] keys)
	{
		Serialize ();
		string lStr = "";
		foreach (object lKey in keys)
			lStr += lKey.ToString () + ":";
		List<ExpTemplate> lResult = new List<ExpTemplate> ();
		foreach (KeyValuePair<string, ExpTemplate> lPair in msData) {
			if ((lPair.Key.ToString () + ":").StartsWith (lStr))
				lResult.Add (lPair.Value);
		}
		return lResult;
	}
	//获得字典
	static public Dictionary<string, ExpTemplate> Dic ()
	{
		Serialize ();
		// The returned dictionary is the live static one. Changes to it are seen by later Lis and
		// Tem calls until the next reparse clears it.
		return msData;
	}
	//精确查询
	static public ExpTemplate Tem (params object[] keys)
	{
		Serialize ();
		string lStr = keys [0].ToString ();
		if (keys.Length > 1) {
			for (int i = 1; i < keys.Length; ++i)
				lStr += ":" + keys [i].ToString ();
		}
		ExpTemplate item = null;
		if (msData.TryGetValue (lStr.ToString (), out item))
			return item;
		return null;
	}

	protected static Dictionary<string, ExpTemplate> msData = new Dictionary<string, ExpTemplate> ();
	protected static string sCSV = "";
	protected static bool sInitialized;
}
