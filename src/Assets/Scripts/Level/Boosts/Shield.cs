/*
 * After the base trigger handling, Player contact switches the character into shield mode.
 */
using UnityEngine;

public class Shield : Boost 
{
    protected override void OnTriggerEnter2D(Collider2D collider)
    {
        base.OnTriggerEnter2D(collider);

        if (collider.tag == "Player")
        {
            Player.Contollers.character.ShieldMode();
        }
    }
}
