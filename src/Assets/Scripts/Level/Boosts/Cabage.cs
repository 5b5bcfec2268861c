/*
 * A boost that plays its sound when the Player-tagged collider touches it, then restores stamina.
 */
using UnityEngine;

public class Cabage : Boost
{
    protected override void OnTriggerEnter2D(Collider2D collider)
    {
        base.OnTriggerEnter2D(collider);

        if (collider.tag == "Player")
        {
            AudioManager.instance.PlaySound(AudioClips.Cabage, false);
            AddStamina();
        }
    }

    void AddStamina()
    {
        // Nothing is added while the player is in a bubble, and stamina is only raised by
        // staminaDelta while it is below 1.
        if (Player.Contollers.boost.currentState == BoostState.InBubble)
            return;

        if (Player.Data.stamina < 1) 
        {
            Player.Data.stamina += Player.Contollers.level.staminaDelta;
            Player.Contollers.ui.IncreaseStamina();
        }
    }
}
