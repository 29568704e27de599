/*
 * Drives scene loading behind a loading screen and tracks the content chunks that register after a
 * scene loads. LoadLevel cancels any running load coroutine, shows either the overlay or the
 * simple panel, raises onLevelLoadingStarted, then loads synchronously or asynchronously.
 * OnFinishedLoading hides both panels and raises onLevelLoadingDone. Timing uses
 * realtimeSinceStartup, so a timeScale of zero does not stall the waits. Chunks arrive through
 * ProcessNewChunk and leave through the unload methods, which raise onChunckUnloaded before
 * destroying them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Loader : MonoBehaviour
{
	public delegate void ChunkLoadingEvent(LoaderChunk chunk);
	public delegate void LevelLoadingEvent(int levelIdx);
	
	public event LevelLoadingEvent onLevelLoadingStarted;
	public event LevelLoadingEvent onLevelLoadingDone;
	public event ChunkLoadingEvent onChunckLoaded;
	public event ChunkLoadingEvent onChunckUnloaded;
	
	public List<LoaderChunk> loadedChunks;
	
	public MenuPanel loaderOverlay;
	public MenuPanel loaderSimple;
	
	public Slider progressSlider;
	public Text messageText;
	
	public RawImage loadingTextureContainer;
	public Texture2D[] loadingTextures;
	public Texture2D defaultTexture;
	
	public float minTransitionTime = 5f;
	
	public int loadedChunkId { get; private set; }
    public bool isLoading { get; private set; }
	
	private void Start()
	{
		// loadedChunks only exists after Start, so the chunk methods rely on Start having run.
		loadedChunks = new List<LoaderChunk>();
		isLoading = false;
	}
	
	public void LoadLevel(int levelIdx, bool additive = false, bool async = false, bool withOverlay = true)
	{
		StopAllCoroutines();
		
		if(withOverlay)
		{
			UpdateLoadingTexture(levelIdx);
			loaderOverlay.Show();
			if(onLevelLoadingStarted != null)
				onLevelLoadingStarted(levelIdx);
			
			StartCoroutine(LoadLevelAfterOverlayShown(levelIdx, additive, async));
		}
		else
		{
			loaderSimple.Show();
			if(onLevelLoadingStarted != null)
				onLevelLoadingStarted(levelIdx);
			
			if(async)
				StartCoroutine(LoadLevelAsync(levelIdx, additive));
			else
				StartCoroutine(LoadLevelLater(levelIdx, additive));
		}
	}
	
	private IEnumerator LoadLevelAfterOverlayShown(int levelIdx, bool additive, bool async)
	{
		float loadingStartTime = Time.realtimeSinceStartup;
		// Waits for the overlay transition and at least minTransitionTime. The async load then
		// waits its own minimum again, so overlay plus async takes at least twice that: 10 seconds
		// with the default of 5.
		while(!loaderOverlay.transitionComplete || ((Time.realtimeSinceStartup - loadingStartTime) < minTransitionTime))
		{
			yield return 0;	
		}
		
		if(async)
			StartCoroutine(LoadLevelAsync(levelIdx, additive));
		else
			StartCoroutine(LoadLevelLater(levelIdx, additive));
	}
	
	private IEnumerator LoadLevelAsync(int levelIdx, bool additive)
	{
		if(progressSlider != null)
		{
			progressSlider.value = 0f;
			progressSlider.gameObject.SetActive(true);
		}
		
		isLoading = true;
		AsyncOperation operation = additive ? Application.LoadLevelAdditiveAsync(levelIdx) : Application.LoadLevelAsync(levelIdx);
		float loadingStartTime = Time.realtimeSinceStartup;
				
		while(!operation.isDone || ((Time.realtimeSinceStartup - loadingStartTime) < minTransitionTime))
		{
			if(progressSlider != null)
				progressSlider.value = operation.progress;
			yield return 0;
		}
		
		if(progressSlider != null)
			progressSlider.value = 1f;
		yield return new WaitForFixedUpdate();
		
		OnFinishedLoading(levelIdx);
	}
	
	private IEnumerator LoadLevelLater(int levelIdx, bool additive)
	{
		if(progressSlider != null)
			progressSlider.gameObject.SetActive(false);
		
		// WaitForSeconds runs on scaled time, so resetting timeScale keeps it from waiting forever
		// while the game is paused.
		Time.timeScale = 1f;		
		yield return new WaitForSeconds(0.1f);
		
		if(additive)
			Application.LoadLevelAdditive(levelIdx);
		else
			Application.LoadLevel(levelIdx);
		
		yield return new WaitForFixedUpdate();
		
		OnFinishedLoading(levelIdx);
	}

	private void UpdateLoadingTexture(int loadingLevelIdx)
	{
		if(loadingTextureContainer == null)
			return;
		
		// Example: levelIdx 3 gives texIdx 0, the first texture; levelIdx 2 gives -1 and so the
		// default texture.
		int texIdx = loadingLevelIdx - 2 - 1;
		
		if(texIdx >= 0 && texIdx < loadingTextures.Length)
			loadingTextureContainer.texture = loadingTextures[texIdx];
		else
			loadingTextureContainer.texture = defaultTexture;
	}
	
	private void OnFinishedLoading(int levelIdx)
	{
		isLoading = false;
		loaderOverlay.Hide();
		loaderSimple.Hide();
		
		if(onLevelLoadingDone != null)
			onLevelLoadingDone(levelIdx);
	}

	public void ProcessNewChunk(LoaderChunk chunk)
	{
		// Listeners see the chunk before it is added to the list.
		if(onChunckLoaded != null)
			onChunckLoaded(chunk);
		
		loadedChunks.Add(chunk);
		loadedChunkId = chunk.chunkId;
	}
	
	public void UnloadAllChunks()
	{
		for(int i = 0; i < loadedChunks.Count; i++)
		{
			if(onChunckUnloaded != null)
				onChunckUnloaded(loadedChunks[i]);
			
			Destroy(loadedChunks[i].gameObject);
		}
		
		// Reset to -1 so no chunk counts as loaded.
		loadedChunkId = -1;
		loadedChunks.Clear();
	}
	
	public void UnloadChunk(int chunkId)
	{
		// Matches are collected first because removing from loadedChunks while looping by index
		// would skip entries. Every listener is told before any chunk is destroyed.
		Stack<LoaderChunk> chunksToRemove = new Stack<LoaderChunk>();
		for(int i = 0; i < loadedChunks.Count; i++)
		{
			LoaderChunk chunk = loadedChunks[i];
			
			if(chunkId == chunk.chunkId)
			{
				if(onChunckUnloaded != null)
					onChunckUnloaded(chunk);
				
				chunksToRemove.Push(chunk);
			}
		}
		
		while(chunksToRemove.Count > 0)
		{
			LoaderChunk chunk = chunksToRemove.Pop();
			Destroy(chunk.gameObject);
			// loadedChunkId is left unchanged here, even if the removed chunk was the last one
			// processed.
			loadedChunks.Remove(chunk);
		}
		
		Resources.UnloadUnusedAssets();
	}
	
	public void UnloadChunk(LoaderChunk chunk)
	{		
		if(onChunckUnloaded != null)
			onChunckUnloaded(chunk);
		
		Destroy(chunk.gameObject);
		loadedChunks.Remove(chunk);
		Resources.UnloadUnusedAssets();
	}
}
