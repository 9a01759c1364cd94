/*
 * Parses the sign-in reward table into a static dictionary keyed by the first field. Day, the icon
 * names and the unlock fields stay strings, and only AwardCount is numeric. Data loads lazily:
 * SetSerializeCsv stores the text and clears the flag, and Lis, Dic and Tem call Serialize before
 * reading.
 */
using System.Collections.Generic;

public class SignInTemplate
{
	public string key;
	public string Day;
	public string IconName;
	public string IconNameB;
	public int AwardCount;
	public string UnclockGift;
	public string UnclockName;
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
		// StringSplitOptions.None keeps empty pieces, so a trailing "%-%" produces an empty row
		// whose field indexing throws.
		string[] lArray0 = sCSV.Split (new string[] { "%-%" }, System.StringSplitOptions.None);
		foreach (string lStr in lArray0) {
			string[] lArray1 = lStr.Split (new string[] { "%^%" }, System.StringSplitOptions.None);
			SignInTemplate item = new SignInTemplate ();
			item.key = lArray1 [0];
			item.Day = lArray1 [1];
			item.IconName = lArray1 [2];
			item.IconNameB = lArray1 [3];
			int.TryParse (lArray1 [4], out item.AwardCount);
			item.UnclockGift = lArray1 [5];
			item.UnclockName = lArray1 [6];
			msData.Add (item.key, item);
		}
	}

	//模糊查询
	static public List<SignInTemplate> Lis (params object[] keys)
	{
		Serialize ();
		string lStr = "";
		foreach (object lKey in keys)
			lStr += lKey.ToString () + ":";
		List<SignInTemplate> lResult = new List<SignInTemplate> ();
		foreach (KeyValuePair<string, SignInTemplate> lPair in msData) {
			if ((lPair.Key.ToString () + ":").StartsWith (lStr))
				lResult.Add (lPair.Value);
		}
		return lResult;
	}
	//获得字典
	static public Dictionary<string, SignInTemplate> Dic ()
	{
		Serialize ();
		return msData;
	}
	//精确查询
	static public SignInTemplate Tem (params object[] keys)
	{
		Serialize ();
		// Parts are joined with ":" and no trailing colon, so Tem("7") looks up "7" exactly.
		string lStr = keys [0].ToString ();
		if (keys.Length > 1) {
			for (int i = 1; i < keys.Length; ++i)
				lStr += ":" + keys [i].ToString ();
		}
		SignInTemplate item = null;
		if (msData.TryGetValue (lStr.ToString (), out item))
			return item;
		return null;
	}

	protected static Dictionary<string, SignInTemplate> msData = new Dictionary<string, SignInTemplate> ();
	protected static string sCSV = "";
	protected static bool sInitialized;
}
