/*
 * When the player enters, optionally plays a 2D sound and shows a localized message, then respawns
 * the player.
 */
using System;
using UnityEngine;

public class RespawnPlayerTrigger : MonoBehaviour
{

    public AudioClip soundEffect;
    public string messageId = String.Empty;

    private void OnTriggerEnter(Collider other) {
        if (other.CompareTag("Player")) {
            if (soundEffect != null) GameRoot.Sound.Play2DSound(soundEffect, true);
            // An empty messageId means no message is shown.
            if (messageId != string.Empty) GameRoot.UI.ShowMessage(GameRoot.Local.GetText(messageId));
            GameRoot.Game.Gameplay.RespawnPlayer();
        }
    }

}
