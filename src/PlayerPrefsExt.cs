/*
 * Layers typed access over Unity's PlayerPrefs, where every value is stored as a string.
 * Enum-keyed calls go through a static in-memory cache that LoadPrefs fills from PlayerPrefs under
 * each enum name. Their writes update the cache, write to PlayerPrefs and raise onPrefChanged,
 * while string-keyed overloads read and write PlayerPrefs directly and skip both the cache and the
 * event. Arrays are joined with a control-character separator. Between StartBatchEditing and
 * EndBatchEditing, writes still reach PlayerPrefs but the disk save is deferred to one save at the
 * end.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class PlayerPrefsExt
{
    public delegate void PrefChanged(PrefKeys key, string newValue);
    public static event PrefChanged onPrefChanged;

		
    /// <summary>
    /// Used to join and split array elements, so element text must not contain it.
    /// </summary>
    private const Char ArraySeparator = '\x0003';

    public enum PrefKeys
    {
        Music,
        Money,
        Sfx,
        Quality,
		Language,
		
        MusicVol,
        SfxVol,
		PlayerInitialized,
		VideoBonus,
		PlayerProgression,
		LastLevel,
		LevelProgression,
		RateReward,
		ShareReward,
		RateUs,
    }

    /// <summary>
    /// Empty until LoadPrefs runs, so enum-keyed getters called earlier see every key as missing
    /// and store their defaults.
    /// </summary>
    private static Dictionary<PrefKeys, String> values = new Dictionary<PrefKeys, String>();
    private static Boolean isBatchEditing = false;

    public static void LoadPrefs()
    {
        String[] names = Enum.GetNames(typeof(PrefKeys));
        PrefKeys[] keys = (PrefKeys[])Enum.GetValues(typeof(PrefKeys));
        values = new Dictionary<PrefKeys, string>();

        String log = "PlayerPrefsExt > loading prefs\n";
        for (int i = 0; i < names.Length; i++)
        {
            if (PlayerPrefs.HasKey(names[i]))
            {
                values[keys[i]] = PlayerPrefs.GetString(names[i]);
                log += "\t" + names[i] + " => " + values[keys[i]] + "\n";
                // Listeners get onPrefChanged once for each stored key, in enum order.
                if (onPrefChanged != null)
                    onPrefChanged(keys[i], values[keys[i]]);
            }
        }

    }

    public static void SavePrefs()
    {
        PrefKeys[] keys = (PrefKeys[])Enum.GetValues(typeof(PrefKeys));

        for (int i = 0; i < keys.Length; i++)
        {
            if (values.ContainsKey(keys[i]))
            {
                // Only cached keys are written, each under its enum name, e.g. PrefKeys.Money as
                // "Money". One Save follows, even during batch editing.
                PlayerPrefs.SetString(Enum.GetName(typeof(PrefKeys), keys[i]), values[keys[i]]);
            }
        }

        PlayerPrefs.Save();
    }

    private static void SaveData(PrefKeys key, String data)
    {
        values[key] = data;
        PlayerPrefs.SetString(Enum.GetName(typeof(PrefKeys), key), data);

        // During batch editing the value is in PlayerPrefs but not yet saved to disk;
        // onPrefChanged still fires right away.
        if (!isBatchEditing)
            PlayerPrefs.Save();

        if (onPrefChanged != null)
            onPrefChanged(key, data);
    }

    private static void SaveData()
    {
        if (!isBatchEditing)
            PlayerPrefs.Save();
    }

    public static void StartBatchEditing()
    {
        isBatchEditing = true;
    }

    /// <summary>
    /// This is a plain flag, not a counter: one EndBatchEditing ends batching however many
    /// StartBatchEditing calls came before.
    /// </summary>
    public static void EndBatchEditing()
    {
        isBatchEditing = false;
        SaveData();
    }

    public static Boolean GetBool(PrefKeys key, Boolean defaultValue = false)
    {
        String value = String.Empty;
        
		if (values.TryGetValue(key, out value))
        {
			try
            {
                // Unparseable text returns the default without overwriting the stored value,
                // unlike a missing key, which stores the default.
                return Boolean.Parse(value);
            }
            catch
            {
                return defaultValue;
            }
        }

        // A missing key is written back with the default, which saves and raises onPrefChanged.
        SetBool(key, defaultValue);

        return defaultValue;
    }

    public static Int32 GetInt(PrefKeys key, Int32 defaultValue = 0)
    {
        String value = String.Empty;

        if (values.TryGetValue(key, out value))
            return Int32.Parse(value);

        SetInt(key, defaultValue);

        return defaultValue;
    }

    public static T[] GetArray<T>(PrefKeys key)
    {
        String data = String.Empty;

        if (values.TryGetValue(key, out data))
        {
            // Example: "1", "2" and "3" joined by the separator come back as a three-element
            // array. A missing key gives null, not an empty array.
            String[] values = data.Split(new Char[] { ArraySeparator });
            Int32 length = values.Length;
            T[] possilibitiesList = new T[length];

            for (Int32 i = 0; i < length; i++)
                possilibitiesList[i] = (T)Convert.ChangeType(values[i], typeof(T));

            return possilibitiesList;
        }

        return null;
    }

	public static T[] GetArray<T>(String key)
    {
        String data = String.Empty;

        if (PlayerPrefs.HasKey(key))
        {
			data = PlayerPrefs.GetString(key);
			// An empty stored string gives null rather than a one-element array.
			if(string.IsNullOrEmpty(data))
				return null;
			
            String[] values = data.Split(new Char[] { ArraySeparator });
            Int32 length = values.Length;
            T[] possilibitiesList = new T[length];

            for (Int32 i = 0; i < length; i++)
                possilibitiesList[i] = (T)Convert.ChangeType(values[i], typeof(T));

            return possilibitiesList;
        }

        return null;
    }

    public static T[] GetEnumArray<T>(PrefKeys key)
    {
        String data = String.Empty;

        if (values.TryGetValue(key, out data))
        {
            String[] values = data.Split(new Char[] { ArraySeparator });
            Int32 length = values.Length;

            T[] possilibitiesList = new T[length];
            for (Int32 i = 0; i < length; i++)
                possilibitiesList[i] = (T)Enum.Parse(typeof(T), values[i]);

            return possilibitiesList;
        }
		
		// Unlike GetArray, a missing key gives an empty array.
		return new T[0];
    }

    public static T[] GetEnumArray<T>(String key, T[] defaultValue)
    {
        String data = String.Empty;

        if (PlayerPrefs.HasKey(key))
        {
            data = PlayerPrefs.GetString(key, String.Empty);
            String[] values = data.Split(new Char[] { ArraySeparator });
            Int32 length = values.Length;

            T[] possilibitiesList = new T[length];
            for (Int32 i = 0; i < length; i++)
            {
                // Empty elements are skipped, leaving default(T) in their slots, so an empty
                // stored string yields one default element.
                if (values[i] == String.Empty) continue;

                possilibitiesList[i] = (T)Enum.Parse(typeof(T), values[i]);
            }

            return possilibitiesList;
        }

        return defaultValue;
    }

    public static Single GetFloat(PrefKeys key, Single defaultValue)
    {
        String value = String.Empty;

        if (values.TryGetValue(key, out value))
            return Single.Parse(value);

        SetFloat(key, defaultValue);

        return defaultValue;
    }

    public static Int64 GetLong(PrefKeys key, Int64 defaultValue)
    {
        String value = String.Empty;

        if (values.TryGetValue(key, out value))
            return Int64.Parse(value);

        SetLong(key, defaultValue);

        return defaultValue;
    }

	public static Int64 GetLong(String key, Int64 defaultValue)
    {
		// Reads through Get<String>, which does not store the default, then parses the result as a
		// long.
		String value = Get<String>(key, defaultValue.ToString());
		return Int64.Parse(value);
    }
	
    public static T Get<T>(PrefKeys key, T defaultValue)
    {
        String value = String.Empty;

        if (values.TryGetValue(key, out value))
		{
			// Colors are kept as "#RRGGBBAA" text, as Set writes them. Text that does not parse
			// gives the default without storing it.
			if(typeof(T) == typeof(Color))
			{
				Color temp = Color.magenta;
				
				if(ColorUtility.TryParseHtmlString(value, out temp))
					return (T)Convert.ChangeType(temp, typeof(T));
				else
					return defaultValue;
			}
			
            return (T)Convert.ChangeType(value, typeof(T));
		}

        Set(key, defaultValue);

        return defaultValue;
    }

	public static T Get<T>(String key, T defaultValue)
    {
        String value = String.Empty;

		// Unlike the enum-keyed Get, a missing key here returns the default without writing it.
		if(PlayerPrefs.HasKey(key))
		{
			value = PlayerPrefs.GetString(key, String.Empty);
			
			if(typeof(T) == typeof(Color))
			{
				Color temp = Color.magenta;
				
				if(ColorUtility.TryParseHtmlString(value, out temp))
					return (T)Convert.ChangeType(temp, typeof(T));
				else
					return defaultValue;
			}
			
            return (T)Convert.ChangeType(value, typeof(T));
		}

        return defaultValue;
    }

	public static void SetArray<T>(String key, T[] array)
    {
        Int32 length = array.Length;
        String[] possilibitiesList = new String[length];

        for (Int32 i = 0; i < length; i++)
            possilibitiesList[i] = (String)Convert.ChangeType(array[i], typeof(String));

        // Elements are converted to strings, joined, written straight to PlayerPrefs and saved
        // unless batching; no cache or event is involved.
        String data = String.Join(ArraySeparator.ToString(), possilibitiesList);

        PlayerPrefs.SetString(key, data);
        SaveData();
    }
	
    public static void SetEnumArray<T>(PrefKeys key, T[] array)
    {
        Int32 length = array.Length;
        String[] possilibitiesList = new String[length];

        for (Int32 i = 0; i < length; i++)
            possilibitiesList[i] = (String)Convert.ChangeType(array[i], typeof(String));

        String data = String.Join(ArraySeparator.ToString(), possilibitiesList);

        // Unlike the string-keyed SetEnumArray, this goes through the cache and raises
        // onPrefChanged.
        SaveData(key, data);
    }

    public static void SetEnumArray<T>(String key, T[] array)
    {
        Int32 length = array.Length;
        String[] possilibitiesList = new String[length];

        for (Int32 i = 0; i < length; i++)
            possilibitiesList[i] = (String)Convert.ChangeType(array[i], typeof(String));

        String data = String.Join(ArraySeparator.ToString(), possilibitiesList);

        PlayerPrefs.SetString(key, data);
        SaveData();
    }

    public static void SetInt(PrefKeys key, Int32 value)
    {
        String data = value.ToString();

        SaveData(key, data);
    }

    public static void SetBool(PrefKeys key, Boolean value)
    {
        String data = value.ToString();
		
        SaveData(key, data);
    }

    public static void SetFloat(PrefKeys key, Single value)
    {
        String data = value.ToString();

        SaveData(key, data);
    }

    public static void SetLong(PrefKeys key, Int64 value)
    {
        String data = value.ToString();

        SaveData(key, data);
    }

    public static void Set<T>(PrefKeys key, T value)
    {
        String data = String.Empty;

        // The parameterless ToString is called by reflection. For Color, that text is then
        // replaced by "#" plus RGBA hex so that Get<Color> can parse it back.
        data = (String)value.GetType().GetMethod("ToString", new Type[] { }).Invoke(value, null);
        if (value is Color)
            data = "#" + ColorUtility.ToHtmlStringRGBA((Color)(object)value);

        SaveData(key, data);
    }

	public static void Set<T>(String key, T value)
    {
        String data = String.Empty;
		
		data = (String)value.GetType().GetMethod("ToString", new Type[] { }).Invoke(value, null);
		if (value is Color)
			data = "#" + ColorUtility.ToHtmlStringRGBA((Color)(object)value);

		PlayerPrefs.SetString(key, data);
        SaveData();
    }

    public static void SetLong(String key, Int64 value)
    {
		// Stores the value as its decimal text, which GetLong(String) parses back.
		Set(key, value.ToString());
        SaveData();
    }
}
