// Stand-in for the PathologicalGames pool library: a working pool that keeps its instances as
// children of its own transform, so they survive level loads, and reuses despawned ones.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        // The prefab of each instance made by this pool.
        private Dictionary<Transform, Transform> prefabs = new Dictionary<Transform, Transform>();
        private HashSet<Transform> spawned = new HashSet<Transform>();

        public Transform Spawn(Transform prefab)
        {
            return Spawn(prefab, Vector3.zero, Quaternion.identity);
        }

        public Transform Spawn(GameObject prefab)
        {
            return Spawn(prefab.transform);
        }

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
        {
            Transform instance = null;
            foreach (KeyValuePair<Transform, Transform> pair in prefabs)
            {
                if (pair.Value == prefab && pair.Key != null && !spawned.Contains(pair.Key))
                {
                    instance = pair.Key;
                    break;
                }
            }

            if (instance == null)
            {
                instance = Instantiate(prefab, pos, rot);
                instance.SetParent(transform);
                prefabs[instance] = prefab;
            }
            else
            {
                instance.position = pos;
                instance.rotation = rot;
                instance.gameObject.SetActive(true);
            }

            spawned.Add(instance);
            return instance;
        }

        public bool IsSpawned(Transform instance)
        {
            return instance != null && spawned.Contains(instance);
        }

        public void Despawn(Transform instance)
        {
            if (IsSpawned(instance))
            {
                spawned.Remove(instance);
                // Instances are only activated or deactivated here, while the real pool also sends
                // them OnSpawned and OnDespawned messages.
                instance.gameObject.SetActive(false);
            }
        }

        public void Despawn(Transform instance, float delay)
        {
            StartCoroutine(DespawnLater(instance, delay));
        }

        private IEnumerator DespawnLater(Transform instance, float delay)
        {
            yield return new WaitForSeconds(delay);
            Despawn(instance);
        }
    }
}
