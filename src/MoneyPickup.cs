/*
 * Pickup that adds money to the gameplay total and can randomly stay hidden.
 */
using UnityEngine;

public class MoneyPickup : PickupBase
{

    public int amount = 100;
    public bool randomHide = false;
    private bool hidden;

    public string rewardLabel = "Menu.Coin";
    private string coinString = string.Empty;

    protected override void Initialize() {
        base.Initialize();
        if (randomHide) {
            // Rolled again on every Initialize, so about half the enables hide it.
            hidden = Random.value > 0.5f;
        }
        coinString = GameRoot.Local.GetText(rewardLabel);
    }

    public override bool shouldBeShown { get { return !hidden; } }

    protected override void Pickup() {
        // Money is added before base.Pickup fires onPickup and deactivates the object.
        GameRoot.Game.Gameplay.AddMoney(amount, true);
        base.Pickup();
    }

}
