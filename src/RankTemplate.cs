/*
 * Parses the rank table into a static dictionary keyed by the first field, one entry per row
 * holding a name, ranking, flag and experience. As with the other templates, SetSerializeCsv
 * stores the text and the first Lis, Dic or Tem call afterwards parses it.
 */
using System.Collections.Generic;

public class RankTemplate
{
	public string key;
	public string PlayerName;
	public int Ranking;
	public string NationalFlag;
	public int Exp;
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
			RankTemplate item = new RankTemplate ();
			// Each row needs at least five "%^%"-separated fields or indexing throws; extra fields
			// are ignored.
			item.key = lArray1 [0];
			item.PlayerName = lArray1 [1];
			int.TryParse (lArray1 [2], out item.Ranking);
			item.NationalFlag = lArray1 [3];
			int.TryParse (lArray1 [4], out item.Exp);
			msData.Add (item.key, item);
		}
	}

	//模糊查询
	static public List<RankTemplate> Lis (params object[] keys)
	{
		Serialize ();
		string lStr = "";
		// With no arguments the prefix is empty and every row is returned. Lis(2) builds "2:" and
		// returns keys equal to "2" or starting with "2:".
		foreach (object lKey in keys)
			lStr += lKey.ToString () + ":";
		List<RankTemplate> lResult = new List<RankTemplate> ();
		foreach (KeyValuePair<string, RankTemplate> lPair in msData) {
			if ((lPair.Key.ToString () + ":").StartsWith (lStr))
				lResult.Add (lPair.Value);
		}
		return lResult;
	}
	//获得字典
	static public Dictionary<string, RankTemplate> Dic ()
	{
		Serialize ();
		return msData;
	}
	//精确查询
	static public RankTemplate Tem (params object[] keys)
	{
		Serialize ();
		string lStr = keys [0].ToString ();
		if (keys.Length > 1) {
			for (int i = 1; i < keys.Length; ++i)
				lStr += ":" + keys [i].ToString ();
		}
		RankTemplate item = null;
		if (msData.TryGetValue (lStr.ToString (), out item))
			return item;
		return null;
	}

	protected static Dictionary<string, RankTemplate> msData = new Dictionary<string, RankTemplate> ();
	protected static string sCSV = "";
	protected static bool sInitialized;
}
