/*
 * On Player contact, this adds cost times the character's coinBuff to the first PriceLibrary
 * currency and plays the coin sound.
 */
using UnityEngine;

public class Coint : Boost
{
    public int cost;

    protected override void OnTriggerEnter2D(Collider2D collider)
    {
        base.OnTriggerEnter2D(collider);

        if (collider.tag == "Player")
        {
            UserData.instance.money.AddCount(PriceLibrary.CURRENCY[0], cost * Player.Contollers.character.coinBuff);
            AudioManager.instance.PlaySound(AudioClips.Coin, false);
        }
    }
}
