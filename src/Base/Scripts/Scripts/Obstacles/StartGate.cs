/*
 * Makes a gate obstacle that passes trigger entries straight to the base obstacle.
 */
using UnityEngine;

public class StartGate : Obstacle {
    protected override void OnTriggerEnter2D(Collider2D collider) 
    {
        base.OnTriggerEnter2D(collider);
    }
}
