/*
 * Parses shop item rows into a static dictionary keyed by the first field, mixing string and
 * integer columns. Parsing happens on the first Lis, Dic or Tem call after SetSerializeCsv. Only
 * at that point does the shared ConfigManager load run, if it has not run yet.
 */
using System.Collections.Generic;

public class ShopTemplate
{
	public string key;
	public string IconName;
	public string ModelName;
	public int ItemType;
	public int Price;
	public int AdsTimes;
	public string ExpLevel;
	public int CurrencyType;
	public int GiftRatio;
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
			ShopTemplate item = new ShopTemplate ();
			item.key = lArray1 [0];

			item.IconName = lArray1 [1];

			item.ModelName = lArray1 [2];

			int.TryParse (lArray1 [3], out item.ItemType);

			int.TryParse (lArray1 [4], out item.Price);

			int.TryParse (lArray1 [5], out item.AdsTimes);

			// ExpLevel is kept as raw text, unlike the integer columns around it.
			item.ExpLevel = lArray1 [6];

			int.TryParse (lArray1 [7], out item.CurrencyType);

			int.TryParse (lArray1 [8], out item.GiftRatio);
			// Dictionary.Add throws on a key already present, so two shop rows with the same key
			// stop the parse partway, keeping the rows added before it.
			msData.Add (item.key, item);
		}
	}

	//模糊查询
	static public List<ShopTemplate> Lis (params object[] keys)
	{
		Serialize ();
		string lStr = "";
		foreach (object lKey in keys)
			lStr += lKey.ToString () + ":";
		List<ShopTemplate> lResult = new List<ShopTemplate> ();
		foreach (KeyValuePair<string, ShopTemplate> lPair in msData) {
			if ((lPair.Key.ToString () + ":").StartsWith (lStr))
				lResult.Add (lPair.Value);
		}
		return lResult;
	}
	//获得字典
	static public Dictionary<string, ShopTemplate> Dic ()
	{
		Serialize ();
		return msData;
	}
	//精确查询
	static public ShopTemplate Tem (params object[] keys)
	{
		Serialize ();
		string lStr = keys [0].ToString ();
		if (keys.Length > 1) {
			for (int i = 1; i < keys.Length; ++i)
				lStr += ":" + keys [i].ToString ();
		}
		ShopTemplate item = null;
		// Returns null for an unknown key rather than throwing.
		if (msData.TryGetValue (lStr.ToString (), out item))
			return item;
		return null;
	}

	protected static Dictionary<string, ShopTemplate> msData = new Dictionary<string, ShopTemplate> ();
	protected static string sCSV = "";
	protected static bool sInitialized;
}
