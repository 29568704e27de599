/*
 * Keeps this object with the player each frame, matching only height or the full position plus
 * offset.
 */
using UnityEngine;

public class FollowPlayerTransform : MonoBehaviour
{

    public bool inY = true;
    public Vector3 offset;
    private Transform transformRef;
    private Transform playerRef;

    public FollowPlayerTransform() { }

    private void Start() {
        // The player transform is read once; if it is destroyed later, Update stops moving this
        // object.
        playerRef = GameRoot.Player.transform;
        transformRef = transform;
    }

    private void Update() {
        if (playerRef != null) {
            // Only Y follows here; X and Z stay where they are.
            if (inY) {
                Vector3 pos = transformRef.position;
                pos.y = playerRef.position.y + offset.y;
                transformRef.position = pos;
            }
            else {
                transformRef.position = playerRef.position + offset;
            }
        }
    }

}
