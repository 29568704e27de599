/*
 * Startup controller that shows a progress bar while loading the root level. In the editor, or
 * when singleBinary is set, it loads straight away. Otherwise, on Android, it first waits for the
 * main expansion (OBB) file, loads it through the WWW cache while showing a percentage, and then
 * loads the root level. The root level only loads if a hash of a configured setting matches a
 * stored value. The bar stays up for at least minPreloadTime seconds.
 */
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using Soomla;
using UnityEngine;
using UnityEngine.UI;

public class Preloader : MonoBehaviour
{
	public Slider progressSlider;
	public Text progressText;

	public float minPreloadTime = 3f;

    public bool singleBinary;
	
	//-----------------------------------
	void Start()
	{
		if (!Application.isEditor && !singleBinary)
		{
			LoadBundle();
		}
		else
		{
			LoadRoot();
		}
	}
	
	//-----------------------------------
	private void LoadRoot()
	{
		if (ValidateSetup())
		{
			StartCoroutine(LoadLevelAsync());
		}
	}
	
	
	//-----------------------------------
	IEnumerator LoadLevelAsync()
	{
		AsyncOperation async = Application.LoadLevelAsync(Config.RootLevelIndex);
		
		float startTime = Time.realtimeSinceStartup; 
		
		progressSlider.gameObject.SetActive(true);
		
		// Keeps looping until the level has loaded and minPreloadTime has passed. The bar shows
		// the smaller of the time fraction and the load progress. For example, with minPreloadTime
		// 3 and progress 0.9 after 1.5 s, it shows 0.5.
		while (!async.isDone || (Time.realtimeSinceStartup - startTime) < this.minPreloadTime)
		{
			progressSlider.value = Mathf.Min((Time.realtimeSinceStartup - startTime) / minPreloadTime, async.progress);
			
			yield return 0;
		}
		
		progressSlider.gameObject.SetActive(false);
		
		if (progressText) progressText.text = string.Empty;
	}

	//-----------------------------------
	private bool ValidateSetup()
	{
		// A fixed numeric prefix is added to the setting before hashing. If the hex digest differs
		// from the stored constant, LoadRoot does nothing and the scene stays on the preloader.
		string salt = ((int) 27).ToString("D") + CoreSettings.SoomlaSecret;
		string md5 = Preloader.GetMD5HashString(salt);
		
		if (md5 != "9602b83f54205a08c4b2acc32773440f7ef3a662")
		{
			return false; 
		}
		
		return true;
	}
	
	/// <summary>
	/// Computes SHA-1 over the ASCII bytes of the input and returns 40 lowercase hex characters,
	/// two per byte.
	/// </summary>
	public static string GetMD5HashString(string unhashed)
	{
		byte[] ba = Encoding.ASCII.GetBytes(unhashed);
		
		SHA1 md5 = SHA1.Create(); 
		byte[] hash = md5.ComputeHash(ba);

		StringBuilder hex = new StringBuilder(hash.Length * 2);
		
		for (int i = 0; i < hash.Length; i++)
		{
			hex.Append(hash[i].ToString("x2"));
		}
		
		return hex.ToString();
	}
	
	//-----------------------------------
	public void LoadBundle()
	{
		progressSlider.value = 0;
		
		if (progressText) progressText.text = string.Empty;
		
		StartCoroutine(LoadBundleRoutine());
	}
	
	IEnumerator LoadBundleRoutine()
	{
		if (!GooglePlayDownloader.RunningOnAndroid())
		{
		    if (progressText) progressText.text = "Use GooglePlayDownloader only on Android device!";
			yield break;
		}
		
		string expPath = GooglePlayDownloader.GetExpansionFilePath();
		
		if (expPath == null)
		{
		    if (progressText) progressText.text = "External storage is not available!";
			yield break;
		}
		
		string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);

		string patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);
		
		// Polls every half second until a main OBB path is returned. This loop has no other exit,
		// so the coroutine waits for as long as the file is absent.
		do
		{
			yield return new WaitForSeconds(0.5f);
			
			mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
		}
		while (mainPath == null);
		
		bool downloadStarted = false;
		
		if (!downloadStarted)
		{				
			downloadStarted = true;
			
			string uri = "file://" + mainPath;
			
			// Version 0 is passed to the cache. Progress is refreshed every half second until
			// done. On error, the message is shown and the root level is not loaded.
			WWW www = WWW.LoadFromCacheOrDownload(uri, 0);
			
			while (!www.isDone)
			{
				progressSlider.value = www.progress;

                if (progressText) progressText.text = (www.progress * 100f).ToString("N0") + "%";
				
				yield return new WaitForSeconds(0.5f);
			}
			
			if (www.error != null)
			{
			    if (progressText) progressText.text = "Error: " + www.error;
			}
			else
			{
				LoadRoot();
			}
		}
	}
}
