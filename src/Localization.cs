/*
 * Translates on-screen text and swaps fonts by locale. A JSON resource is loaded into a static
 * table keyed by a simplified form of each source string. Localize looks strings up in that table
 * and carries the source's numbers into the translation. The SetText overloads apply the result to
 * uGUI, TextMesh Pro and TextMesh components, changing the font only when the text actually
 * changed. Awake must run first, since it sets the instance that the font getters read and
 * restores the saved locale; SetLocale rebuilds the table, clears the font caches and reapplies
 * text to the scene.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Facebook.MiniJSON;
using UnityEngine.UI;

public class Localization : MonoBehaviour
{
	/// <summary>
	/// Roots searched with their inactive children, which the scene-wide searches in
	/// UpdateExistingText do not reach.
	/// </summary>
	public GameObject [] parentObjects;
	/// <summary>
	/// Upper bound for a TextMesh's font size when SetText switches it to the locale font; a size
	/// of 200 becomes 128.
	/// </summary>
	private static int maxAsianFontSize = 128;

	/// <summary>
	/// Set in Awake; the static font getters and SetLocale reach the inspector arrays through it.
	/// </summary>
	static Localization s_instance;

	void Awake ()
	{
		s_instance = this;
		// Restores the locale saved by SetLocale before the table is built, so the first lookups
		// already use it.
		if(PlayerPrefs.HasKey("localeString"))
		{
			localeString = PlayerPrefs.GetString("localeString");
		}
		UpdateLocalizationMap();
	}

	/// <summary>
	/// Simplified source text mapped to a map from locale code to translation.
	/// </summary>
	private static Dictionary<string, Dictionary<string, string>> stringMap;

	/// <summary>
	/// Parallel to fonts and tmproFonts: the font at index i serves locales[i].
	/// </summary>
	public string[] locales;
	public Font[] fonts;
	public TMPro.TextMeshProFont[] tmproFonts;
	/// <summary>
	/// Filled lazily by GetFont and GetTMProFont and cleared by SetLocale.
	/// </summary>
	public static Font localeFont;
	public static TMPro.TextMeshProFont localeTMProFont;
	public static string localeString;

	public static void UpdateLocalizationMap()
	{
		// The table is built only once; SetLocale clears it and builds it again. Localize returns
		// the input unchanged while it is missing.
		if(stringMap == null)
		{	
			// Without this resource the table stays null, and the next call tries to load it
			// again.
			TextAsset textAsset = (TextAsset) Resources.Load("Localized/localization", typeof(TextAsset));
			if(textAsset == null)
			{
				Debug.LogWarning("Localization file not found.");
				return;
			}

			// The file is expected to be a JSON object whose keys are source texts and whose
			// values are objects mapping locale codes to translations.
			Dictionary<string, object> translationDict = Facebook.MiniJSON.Json.Deserialize(textAsset.text) as Dictionary<string, object>;

			stringMap = new Dictionary<string, Dictionary<string, string>>();
			// Only these locale codes are read from each entry; other codes in the file are
			// ignored.
			string[] supportedLocales = new string[]{"en", "jp", "kr", "tc", "sc"};

			foreach(KeyValuePair<string, object> pair in translationDict)
			{
				string key = simplifyText(pair.Key);
				if(string.IsNullOrEmpty(key))
				{
					Debug.LogError("Null key for translation.");
					continue;
				}

				Dictionary<string, object> map = pair.Value as Dictionary<string, object>;
				if(map == null)
				{
					Debug.LogError("Cannot parse translation for " + key);
					continue;
				}

				// Two source texts that simplify to the same key share one entry, and the later
				// one replaces the earlier.
				stringMap[key] = new Dictionary<string, string>();

				foreach(string locale in supportedLocales)
				{
					// A missing locale leaves no entry, so Localize returns the input unchanged
					// for that locale.
					if(!map.ContainsKey(locale))
					{
						Debug.LogError("Missing translation " + key + " to " + locale);
						continue;
					}

					stringMap[key][locale] = map[locale].ToString();
				}
			}
		}
	}

	/// <summary>
	/// Builds the lookup key by lowercasing and trimming, then deleting the listed punctuation,
	/// whitespace and every digit; "Level 3: Go!" becomes "levelgo". Removing digits lets texts
	/// that differ only in their numbers share one translation, and Localize then fills in those
	/// numbers from the source.
	/// </summary>
	static string simplifyText(string text)
	{
		string simplified = text.ToLower().Trim();
		simplified = simplified.Replace("!", string.Empty).Replace ("?", string.Empty).Replace (".", string.Empty).Replace (",", string.Empty)
		    .Replace ("'", string.Empty).Replace ("-", string.Empty).Replace ("\n", string.Empty).Replace ("\t", string.Empty).Replace ("\r", string.Empty)
				.Replace (":", string.Empty).Replace (";", string.Empty).Replace (" ", string.Empty).Replace ("/", string.Empty).Replace ("+", string.Empty)
				.Replace ("´", string.Empty).Replace ("`", string.Empty);
		simplified = simplified.Replace ("1", string.Empty).Replace ("2", string.Empty).Replace ("3", string.Empty).Replace ("4", string.Empty).Replace ("5", string.Empty)
				.Replace ("6", string.Empty).Replace ("7", string.Empty).Replace ("8", string.Empty).Replace ("9", string.Empty).Replace ("0", string.Empty);
		return simplified;
	}

	void Start()
	{
		UpdateExistingText();
		UpdateExistingFacebookObjects();
	}

	/// <summary>
	/// Hides objects tagged "facebook", disabling their Animator first, whenever FacebookEnabled is
	/// false; it does nothing otherwise.
	/// </summary>
	public void UpdateExistingFacebookObjects()
	{
		if(FacebookEnabled())
			return;

		GameObject[] facebookObjects = GameObject.FindGameObjectsWithTag("facebook");
		foreach(var facebookObject in facebookObjects)
		{
			if(facebookObject == null)
				continue;

			Animator animator = facebookObject.GetComponent<Animator>();
			if(animator != null)
				animator.enabled = false;

			facebookObject.SetActive(false);
		}
	}

	public void UpdateExistingText()
	{
		// Only active objects are returned here; inactive ones are reached through parentObjects.
		Text[] texts = UnityEngine.Object.FindObjectsOfType<Text>();

		foreach(Text text in texts)
		{
			if(text == null)
				continue;

			SetText(text, text.text);
		}

		{
			TMPro.TextMeshProUGUI[] textMeshTexts = UnityEngine.Object.FindObjectsOfType<TMPro.TextMeshProUGUI>();

			foreach(var text in textMeshTexts)
			{
				if(text == null)
					continue;

				SetText(text, text.text);
			}

			TMPro.TextMeshPro[] textMeshBoardTexts = UnityEngine.Object.FindObjectsOfType<TMPro.TextMeshPro>();

			foreach(var text in textMeshBoardTexts)
			{
				if(text == null)
					continue;

				SetText(text, text.text);
			}
		

			TextMesh[] textMesh = UnityEngine.Object.FindObjectsOfType<TextMesh>();

			foreach(var text in textMesh)
			{
				if(text == null)
					continue;

				SetText(text, text.text);
			}
		
			// Each entry is dereferenced in UpdateChildren, so parentObjects must not contain
			// null.
			foreach(GameObject gameObject in parentObjects)
			{
				UpdateChildren(gameObject);
			}
		}
	}

	public static void UpdateChildren(GameObject parent)
	{
		// Passing true includes inactive children, so UI that is hidden at the time still gets
		// translated.
		Text[] texts = parent.GetComponentsInChildren<Text>(true); 

		foreach(Text text in texts)
		{
			if(text == null)
				continue;

			SetText(text, text.text);
		}	

		{
			TMPro.TextMeshProUGUI[] textMeshTexts = parent.GetComponentsInChildren<TMPro.TextMeshProUGUI>(true); 

			foreach(var text in textMeshTexts)
			{
				if(text == null)
					continue;

				SetText(text, text.text);
			}


			TMPro.TextMeshPro[] textMeshTextBoard = parent.GetComponentsInChildren<TMPro.TextMeshPro>(true); 

			foreach(var text in textMeshTextBoard)
			{
				if(text == null)
					continue;

				SetText(text, text.text);
			}

			TextMesh[] textMeshes = parent.GetComponentsInChildren<TextMesh>(true);

			foreach(var text in textMeshes)
			{
				if(text == null)
					continue;

				SetText(text, text.text);
			}
		}
	}

	/// <summary>
	/// Only when the text changed and the font differs does it switch to the locale font and shrink
	/// the size to fit. A preferred width of 300 in a 200-wide rect at size 30 gives 30 * (200 /
	/// 300) = 20. Because the font then matches, later calls on the same component skip the resize.
	/// </summary>
	public static string SetText(Text ui, string original)
	{
		string localized = Localize(original);
		Font font = GetFont(); 
		int fontSize = ui.fontSize;

		if(!localized.Equals(original) && ui.font != font)
		{
			ui.font = GetFont();
			ui.verticalOverflow = VerticalWrapMode.Overflow;

			// Set before measuring, so the preferred width reflects the new string in the new
			// font.
			ui.text = localized;

			float width = LayoutUtility.GetPreferredWidth(ui.rectTransform);

			RectTransform trans = ui.gameObject.GetComponent<RectTransform>();
			float xBound = trans.rect.width;

			if(width > xBound)
			{
				float diff = xBound / width;
				ui.fontSize = (int) (fontSize * diff);
			}
		}

		ui.text = localized;
		return localized;
	}

	/// <summary>
	/// When the font is switched, face and outline colours are carried over from before the switch
	/// and outline width is set to 0.2. The previous font's creation settings are also copied onto
	/// the new font asset.
	/// </summary>
	public static string SetText(TMPro.TextMeshProUGUI ui, string original)
	{
		string localized = Localize(original);
		TMPro.TextMeshProFont font = GetTMProFont();
		Color32 outlineColor = ui.outlineColor;
		float outlineWidth = 0.2f;
		Color32 faceColor = ui.faceColor;
		TMPro.FontCreationSetting creationSettings = ui.font.fontCreationSettings;

		if(!localized.Equals(original) && ui.font != font)
		{
			ui.font = GetTMProFont();
			ui.faceColor = faceColor;
			ui.outlineWidth = outlineWidth;
			ui.outlineColor = outlineColor;
			ui.font.fontCreationSettings = creationSettings;
		}

		ui.text = localized;

		return localized;
	}

	/// <summary>
	/// Same steps as the TextMeshProUGUI overload, for the world-space TextMesh Pro component.
	/// </summary>
	public static string SetText(TMPro.TextMeshPro ui, string original)
	{
		string localized = Localize(original);
		TMPro.TextMeshProFont font = GetTMProFont();
		Color32 outlineColor = ui.outlineColor;
		float outlineWidth = 0.2f;
		Color32 faceColor = ui.faceColor;
		TMPro.FontCreationSetting creationSettings = ui.font.fontCreationSettings;

		if(!localized.Equals(original) && ui.font != font)
		{
			ui.font = GetTMProFont();
			ui.faceColor = faceColor;
			ui.outlineWidth = outlineWidth;
			ui.outlineColor = outlineColor;
			ui.font.fontCreationSettings = creationSettings;
		}

		ui.text = localized;

		return localized;
	}

	/// <summary>
	/// A legacy TextMesh gets no width measurement; a font switch only caps its size at
	/// maxAsianFontSize.
	/// </summary>
	public static string SetText(TextMesh ui, string original)
	{
		string localized = Localize(original);
		Font font = GetFont(); 

		if(!localized.Equals(original) && ui.font != font)
		{
			ui.font = GetFont();

			if(ui.fontSize > maxAsianFontSize)
			{
				ui.fontSize = maxAsianFontSize;
			}
		}

		ui.text = localized;
		return localized;
	}

	/// <summary>
	/// The table is cleared before UpdateLocalizationMap so it is rebuilt, and the font caches are
	/// cleared before the scene is updated so GetFont and GetTMProFont pick the new locale's fonts.
	/// The choice is saved for Awake to restore on the next run.
	/// </summary>
	public static void SetLocale(string locale)
	{
		Debug.LogWarning("Changing locale to: " + locale);
		stringMap = null;
		PlayerPrefs.SetString("localeString", locale);
		localeString = locale;
		UpdateLocalizationMap();
		localeFont = null;
		localeTMProFont = null;
		// Without a live instance only the static state changes; scene text is left as it is.
		if(s_instance)
		{
			s_instance.UpdateExistingText();
			s_instance.UpdateExistingFacebookObjects();
		}
	}

	public static string GetLocale()
	{
		// The stored locale, "en" when none is stored.
		if(string.IsNullOrEmpty(localeString))
			localeString = "en";
		return localeString;
	}

	/// <summary>
	/// False only for the locales "sc" and "tc"; any other locale, including the default "en",
	/// gives true.
	/// </summary>
	public static bool FacebookEnabled()
	{
		return !GetLocale().Equals("sc") && !GetLocale().Equals("tc");
	}

	/// <summary>
	/// True for a digit, or for a comma, period or space with a digit on each side, so "1,000" and
	/// "2 500" read as single numbers. The first and last characters are never treated as
	/// separators.
	/// </summary>
	private static bool IsNumber(string s, int i)
	{
		char c = s[i];
		if(c >='0' && c <='9')
			return true;

		if(c == ',' || c == '.' || c == ' ')
		{
			if(i > 0 && i < s.Length - 1)
			{
				if(s[i - 1] >= '0' && s[i - 1] <= '9' && s[i +1] >= '0' && s[i + 1] <= '9')
					return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Returns the input unchanged for "en", when no table is loaded, or when the key is empty or
	/// unknown. It does the same when the entry lacks the current locale. Otherwise it returns the
	/// translation in upper case, with each number run in it replaced in order by the input's next
	/// number run.
	/// </summary>
	public static string Localize(string text)
	{
		if(GetLocale().Equals("en"))
			return text;

		if(stringMap == null)
		{
			return text;
		}

		string key = simplifyText(text);

		if(string.IsNullOrEmpty(key))
			return text;

		if(stringMap.ContainsKey(key))
		{
			if(!stringMap[key].ContainsKey(GetLocale()))
			{
				return text;
			}

			string original = text;
			string translation = stringMap[key][GetLocale()];

			string final = string.Empty;

			int originalIndex = 0;
			int translationIndex = 0;

			// For source text beginning with "1st" the translation is used as it is, with no
			// numbers carried over.
			if(!original.ToLower().StartsWith("1st"))
			{
				// Tracing "Score 120" with the translation "ab 9 cd": "ab " is copied and the run
				// "9" is replaced by "120" from the source. Then " cd" is copied, giving "AB 120
				// CD".
				for(; translationIndex < translation.Length; translationIndex++)
				{
					if(!IsNumber(translation, translationIndex))
					{
						final +=translation[translationIndex];
					}
					else
					{
						while(translationIndex < translation.Length && IsNumber(translation, translationIndex))
						{
							translationIndex ++;
						}
						// Back on the last digit, so the loop's step keeps the character after it.
						translationIndex --;

						// Skips the source text up to its next number run; runs are consumed in
						// order, so the nth number in the translation takes the nth number from
						// the source.
						while(originalIndex < original.Length && !IsNumber(original, originalIndex))
						{
							originalIndex ++;
						}

						while(originalIndex < original.Length && IsNumber(original, originalIndex))
						{
							final += original[originalIndex];
							originalIndex++;
						}
					}

					// On the last character of the translation, the source's next number run, if
					// any, is appended. This is how a number in the source reaches a translation
					// that has none: "ab cd" with source "x 5" gives "AB CD5".
					if(translationIndex >= translation.Length - 1)
					{
						while(originalIndex < original.Length && !IsNumber(original, originalIndex))
						{
							originalIndex ++;
						}

						while(originalIndex < original.Length && IsNumber(original, originalIndex))
						{
							final += original[originalIndex];
							originalIndex++;
						}
					}
				}
			}
			else
			{
				final = translation;
			}

			return final.ToUpper();
		}

		return text;
	}

	/// <summary>
	/// Needs Awake to have set the instance, and fonts must have an entry for every index of
	/// locales.
	/// </summary>
	public static Font GetFont()
	{
		if(localeFont == null)
		{
			// The first font is the fallback for a locale not listed; the result is cached until
			// SetLocale resets it.
			localeFont = s_instance.fonts[0];

			string locale = GetLocale();
			for(int i = 0; i < s_instance.locales.Length; i++)
			{
				if(s_instance.locales[i].Equals(locale))
				{
					localeFont = s_instance.fonts[i];
					break;
				}
			}
		}

		return localeFont;
	}

	/// <summary>
	/// Same lookup as GetFont, indexing tmproFonts by the position in locales, with its own cache.
	/// </summary>
	public static TMPro.TextMeshProFont GetTMProFont()
	{
		if(localeTMProFont == null)
		{
			localeTMProFont = s_instance.tmproFonts[0];

			string locale = GetLocale();
			for(int i = 0; i < s_instance.locales.Length; i++)
			{
				if(s_instance.locales[i].Equals(locale))
				{
					localeTMProFont = s_instance.tmproFonts[i];
					break;
				}
			}
		}

		return localeTMProFont;
	}
}
