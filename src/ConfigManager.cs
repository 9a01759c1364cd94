/*
 * Loads every template table's text from Unity Resources and hands it to each template, picking
 * the string table by language. Initialize runs once until Reset clears its flag. Each
 * SetSerializeCsv call also marks that template unparsed, so a reload takes effect on the
 * template's next query.
 */
using UnityEngine;

public class ConfigManager
{
	static bool sInitialized;

	ConfigManager ()
	{

	}

	static string GetConfigText (string name)
	{
		TextAsset lText = Resources.Load<TextAsset> (name);
		// Resources.Load returns null for a missing asset, so an absent table name throws here.
		// The text is read before the asset is unloaded.
		string lStr = lText.text;
		Resources.UnloadAsset (lText);
		return lStr;
	}

	static public void Reset ()
	{
		sInitialized = false;
		Initialize ();
	}

	/// <summary>
	/// Set this before the first Initialize, or call Reset afterwards. It maps the language value
	/// before the "chinese" test below.
	/// </summary>
	static public System.Func<string, string> onLanguageConvert;

	static public void Initialize ()
	{
		if (sInitialized)
			return;
		sInitialized = true;
		string lLanguage = MTUtils.GetLanguage ();
		if (onLanguageConvert != null)
			lLanguage = onLanguageConvert (lLanguage);
		ActorTemplate.SetSerializeCsv (GetConfigText ("ActorTemplate"));
		ColorTemplate.SetSerializeCsv (GetConfigText ("ColorTemplate"));
		ExpTemplate.SetSerializeCsv (GetConfigText ("ExpTemplate"));
		MapTemplate.SetSerializeCsv (GetConfigText ("MapTemplate"));
		MessageTemplate.SetSerializeCsv (GetConfigText ("MessageTemplate"));
		RankTemplate.SetSerializeCsv (GetConfigText ("RankTemplate"));
		ShopTemplate.SetSerializeCsv (GetConfigText ("ShopTemplate"));
		SignInTemplate.SetSerializeCsv (GetConfigText ("SignInTemplate"));
		SoundTemplate.SetSerializeCsv (GetConfigText ("SoundTemplate"));

		if (lLanguage == "chinese")
			StringTemplate.SetSerializeCsv (GetConfigText ("StringTemplate_Chinese"));
		else
			StringTemplate.SetSerializeCsv (GetConfigText ("StringTemplate"));
	}
}
