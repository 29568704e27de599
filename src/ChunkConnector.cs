/*
 * Reloads level chunks when the player leaves this trigger volume, picking the chunk from the side
 * of the connector the player exits on. OnTriggerExit decides the chunk, turns on that side's
 * blocks, and starts LoaderRoutine, which unloads every chunk and asks GameRoot.Loader for the new
 * one. When the loader reports a chunk loaded, the handler unsubscribes itself and turns all
 * blocks off again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChunkConnector : MonoBehaviour
{

    public int positiveSide;
    public int negativeSide = 1;
    public GameObject[] positiveSideBlocks;
    public GameObject[] negativeSideBlocks;

    /// <summary>
    /// Armed by any trigger entry and cleared on a player exit, so one exit handles at most one
    /// load per entry.
    /// </summary>
    private bool activated;

    public ChunkConnector() { }

    private void OnTriggerEnter(Collider collider) {
        activated = true;
    }

    private void OnTriggerExit(Collider collider) {
        if (!activated) return;
        if (collider.CompareTag("Player")) {
            activated = false;
            // Exiting at positive local z picks negativeSide; for example, local z = 0.3 with
            // defaults gives chunk 1.
            var chunkId = transform.InverseTransformPoint(collider.transform.position).z > 0 ? negativeSide : positiveSide;
            // Skips the load if the chunk is already loaded or a load is in progress.
            if (chunkId == GameRoot.Loader.loadedChunkId || GameRoot.Loader.isLoading) return;
            Debug.Log("ChunkConnector > load chunk: " + chunkId + ", position: " + transform.InverseTransformPoint(collider.transform.position));
            // Turns on the blocks for the chosen side during the reload; they stay on until the
            // chunk-loaded callback.
            Array.ForEach(chunkId == positiveSide ? positiveSideBlocks : negativeSideBlocks, delegate(GameObject block) { block.SetActive(true); });
            StartCoroutine(LoaderRoutine(chunkId));
        }
    }

    private IEnumerator LoaderRoutine(int chunkId) {
        // The short wait and the later fixed-update wait space out unloading and loading across
        // frames.
        yield return new WaitForSeconds(0.1f);
        GameRoot.Loader.UnloadAllChunks();
        Resources.UnloadUnusedAssets();
        yield return new WaitForFixedUpdate();
        // Subscribes before LoadLevel so the callback fires even for this load.
        GameRoot.Loader.onChunckLoaded += GameRoot_Loader_onChunckLoaded;
        GameRoot.Loader.LoadLevel(chunkId, true, true, false);
    }

    private void GameRoot_Loader_onChunckLoaded(LoaderChunk chunk) {
        // Unsubscribes first so later chunk loads by other code don't hide these blocks again.
        GameRoot.Loader.onChunckLoaded -= GameRoot_Loader_onChunckLoaded;
        Array.ForEach(positiveSideBlocks, delegate(GameObject block) { block.SetActive(false); });
        Array.ForEach(negativeSideBlocks, delegate(GameObject block) { block.SetActive(false); });
    }

}
