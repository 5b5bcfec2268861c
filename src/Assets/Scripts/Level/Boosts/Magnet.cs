/*
 * After the base trigger handling, Player contact switches the character into magnet mode.
 */
using UnityEngine;

public class Magnet : Boost
{
    protected override void OnTriggerEnter2D(Collider2D collider)
    {
        base.OnTriggerEnter2D(collider);

        if (collider.tag == "Player")
        {
            Player.Contollers.character.MagnetMode();
        }
    }

   
}
