/*
 * Gives a bonus reward when every pickup under this object has been collected. It subscribes to
 * each child's onPickup on enable and unsubscribes on disable.
 */
using System;
using UnityEngine;

public class PickupGroup : MonoBehaviour
{

    private PickupBase[] pickups;
    private int collectedPickups;

    public int groupReward = 100;
    private string groupString = string.Empty;

    private void OnEnable() {
        if (!GameRoot.isInitalized) return;
        // Collected on each enable, so the count restarts whenever the group is enabled again.
        pickups = GetComponentsInChildren<PickupBase>();
        if (pickups == null) {
            enabled = false;
            return;
        }
        Array.ForEach(pickups, delegate(PickupBase pickup) { pickup.onPickup += Pickup_onPickup; });
        collectedPickups = 0;
        groupString = GameRoot.Local.GetText("Menu.CoinGroup");
    }

    private void Pickup_onPickup(PickupBase pickup) {
        collectedPickups++;
        // The bonus is paid when the count reaches the number of child pickups found on enable.
        if (collectedPickups >= pickups.Length) {
            GameRoot.Game.Gameplay.AddMoney(groupReward, true);
        }
    }

    private void OnDisable() {
        if (!GameRoot.isInitalized) return;
        if (pickups != null) {
            Array.ForEach(pickups, delegate(PickupBase pickup) { pickup.onPickup -= Pickup_onPickup; });
        }
    }

}
