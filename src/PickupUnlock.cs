/*
 * Unlock pickup that remembers in PlayerPrefsExt that it was collected, so it stays hidden in
 * later sessions.
 */
using System;
using UnityEngine;

public class PickupUnlock : PickupBase
{

    public RaceyTrackExtension.PickupGroupType pickupGroup;
    public string pickupUid;

    private bool picked;
    /// <summary>
    /// The key is the group enum name, an underscore, then pickupUid, so pickupUid must be unique
    /// within a group.
    /// </summary>
    private string prefsId { get { return Enum.GetName(typeof(RaceyTrackExtension.PickupGroupType), pickupGroup) + "_" + pickupUid; } }

    protected override void Initialize() {
        base.Initialize();
        picked = PlayerPrefsExt.Get<bool>(prefsId, false);
    }

    public override bool shouldBeShown { get { return !picked; } }

    protected override void Pickup() {
        // base.Pickup raises onPickup and deactivates before the flag is saved and gameplay is
        // told.
        base.Pickup();
        picked = true;
        PlayerPrefsExt.Set<bool>(prefsId, true);
        GameRoot.Game.Gameplay.Pickup(pickupGroup, pickupUid);
    }

}
