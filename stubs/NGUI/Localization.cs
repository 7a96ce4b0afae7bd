// Stand-in for NGUI (the interface kit): the kit's table of languages. Its languages are the
// titles of the "Localization" text resource (a comma-separated table whose first line reads
// KEY,<language>,<language>...); the chosen language is kept in the player's settings.
using UnityEngine;

public static class Localization
{
	static string[] mLanguages;
	static bool mLoaded;

	// The languages of the table, or null when there is no table.
	public static string[] knownLanguages
	{
		get
		{
			if (!mLoaded)
			{
				mLoaded = true;
				TextAsset asset = Resources.Load("Localization") as TextAsset;
				if (asset != null && !string.IsNullOrEmpty(asset.text))
				{
					string header = asset.text.Split('\n')[0].Trim();
					string[] cols = header.Split(',');
					if (cols.Length > 1)
					{
						mLanguages = new string[cols.Length - 1];
						for (int i = 1; i < cols.Length; i++)
						{
							mLanguages[i - 1] = cols[i].Trim();
						}
					}
				}
			}
			return mLanguages;
		}
	}

	public static string language
	{
		get
		{
			string[] known = knownLanguages;
			string fallback = known != null && known.Length > 0 ? known[0] : "English";
			return PlayerPrefs.GetString("Language", fallback);
		}
		set
		{
			PlayerPrefs.SetString("Language", value);
		}
	}
}
