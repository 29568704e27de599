/*
 * On the first player entry, loads the given scene and, once loading is done, unloads the chunk
 * that holds this trigger.
 */
using UnityEngine;

public class LoadNextScene : MonoBehaviour
{

    public int sceneIndex;
    public LoaderChunk parentChunk;
    private bool activated;

    private void OnTriggerEnter(Collider collider) {
        // Latches so repeated entries do not start more loads.
        if (activated) return;
        if (collider.CompareTag("Player")) {
            activated = true;
            GameRoot.Loader.onLevelLoadingDone += GameRoot_Loader_onLevelLoadingDone;
            GameRoot.Loader.LoadLevel(sceneIndex, true, true, true);
        }
    }

    private void GameRoot_Loader_onLevelLoadingDone(int levelIdx) {
        // Unsubscribes before unloading so this object is not called again once its chunk is gone.
        GameRoot.Loader.onLevelLoadingDone -= GameRoot_Loader_onLevelLoadingDone;
        GameRoot.Loader.UnloadChunk(parentChunk);
    }

}
