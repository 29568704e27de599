/*
 * Holds only a scale factor, 0.7 by default, with no behaviour.
 */
using UnityEngine;

public class IPadScaler: MonoBehaviour {
    public float iPadScale = 0.7f;
}
