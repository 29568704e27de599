/*
 * Wraps the SmartLocalization engine to pick a startup language, switch and persist it, and
 * resolve localized text. Lookups fall back to the key itself when it is missing. GetString
 * expands {key} placeholders before any string.Format arguments are applied.
 */
using UnityEngine;
using SmartLocalization;
using System.Text.RegularExpressions;

public class LanguageManager : MonoBehaviour
{
	public delegate void LanguageChangeDelegate(string languageCode);
	public LanguageChangeDelegate onLanguageChanged;
		
	private SmartLocalization.LanguageManager engine;
	
	public bool autoDetectLanguage 	= true;
	public string overrideLanguage 	= string.Empty;

	public string currentLanguage {get{return engine.LoadedLanguage;}}

	void OnEnable()
	{
		engine = SmartLocalization.LanguageManager.Instance;
		
		string language = string.Empty;
		string detectedLanguage = string.Empty;
		
		if(autoDetectLanguage)
		{
			SmartCultureInfo sysLan = engine.GetSupportedSystemLanguage();
		
			if(sysLan != null)
				detectedLanguage = sysLan.languageCode;
		}
		
		// Precedence is the saved preference, then the detected system language; a non-empty
		// overrideLanguage beats both, and "en" is used if all are empty. With an empty default, a
		// missing entry gets stored as empty, so the detected language still wins on later starts.
		language = PlayerPrefsExt.Get<string>(PlayerPrefsExt.PrefKeys.Language, language);
		
		if(string.IsNullOrEmpty(language))
			language = detectedLanguage;
		
		if(!string.IsNullOrEmpty(overrideLanguage))
			language = overrideLanguage;
		
		
		if(string.IsNullOrEmpty(language))
			language = "en";

		engine.ChangeLanguage(language);
	}
	
	public void SetLanguage(string code)
	{
		engine.ChangeLanguage(code);
		PlayerPrefsExt.Set<string>(PlayerPrefsExt.PrefKeys.Language, code);
		
		if(onLanguageChanged != null)
			onLanguageChanged(code);
	}
	
	public string GetText(string key)		
	{
		if(engine.HasKey(key))
			return engine.GetTextValue(key);
		return key;
	}

	private Regex Wildcard = new Regex(@"\{(\S+?)\}", RegexOptions.Singleline);
	
	public string GetString(string formatText)
	{
		return Wildcard.Replace(formatText, WildcardProcessor);
	}
	
	public string GetString(string formatText, params object[] values)
	{
		string formattedString = Wildcard.Replace(formatText, WildcardProcessor);
		
		if(values.Length < 1)
			return formattedString;
		
		// Placeholders are replaced first, so "{0}" survives unless a localization key named 0
		// exists, and string.Format then fills it. With no values, Format is skipped and the
		// braces stay literal.
		return string.Format(formattedString, values);
	}
	
	private string WildcardProcessor(Match match)
	{
		if(match.Groups.Count > 1 && match.Groups[1].Captures.Count > 0)
		{
			string key = match.Groups[1].Captures[0].Value;
			
			if(engine.HasKey(key))
				return engine.GetTextValue(key);
			return match.ToString();
		}
		
		return match.ToString();
	}
}
