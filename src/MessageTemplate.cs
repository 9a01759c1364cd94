/*
 * Builds messages whose text comes from the string table. Each row's second field is a
 * comma-separated list of StringTemplate keys, resolved through StringTemplate.Tem while this
 * table is parsed. Parsing is lazy, as in the other templates, so the strings are resolved against
 * whichever string table ConfigManager loaded for the language in effect at that time.
 */
using System.Collections.Generic;

public class MessageTemplate
{
	public string key;
	public StringTemplate text;
	/// <summary>
	/// Created per instance, so each message collects its own resolved entries.
	/// </summary>
	public List<StringTemplate> textList = new List<StringTemplate> ();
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
			MessageTemplate item = new MessageTemplate ();
			item.key = lArray1 [0];
			string[] lText = lArray1 [1].Split (',');
			for (int i = 0; i < lText.Length; i++) {
				// Empty pieces, from a trailing or doubled comma, are skipped, so "a,,b" yields
				// two entries.
				if (lText [i] == string.Empty)
					continue;
				item.textList.Add (StringTemplate.Tem (lText [i]));
			}
			// text stays null when the list has no keys.
			if (item.textList.Count > 0)
				item.text = item.textList [0];
			msData.Add (item.key, item);
		}
	}

	//模糊查询
	static public List<MessageTemplate> Lis (params object[] keys)
	{
		Serialize ();
		string lStr = "";
		foreach (object lKey in keys)
			lStr += lKey.ToString () + ":";
		List<MessageTemplate> lResult = new List<MessageTemplate> ();
		foreach (KeyValuePair<string, MessageTemplate> lPair in msData) {
			if ((lPair.Key.ToString () + ":").StartsWith (lStr))
				lResult.Add (lPair.Value);
		}
		return lResult;
	}
	//获得字典
	static public Dictionary<string, MessageTemplate> Dic ()
	{
		Serialize ();
		return msData;
	}
	//精确查询
	static public MessageTemplate Tem (params object[] keys)
	{
		Serialize ();
		string lStr = keys [0].ToString ();
		if (keys.Length > 1) {
			for (int i = 1; i < keys.Length; ++i)
				lStr += ":" + keys [i].ToString ();
		}
		MessageTemplate item = null;
		if (msData.TryGetValue (lStr.ToString (), out item))
			return item;
		return null;
	}

	protected static Dictionary<string, MessageTemplate> msData = new Dictionary<string, MessageTemplate> ();
	protected static string sCSV = "";
	protected static bool sInitialized;
}
