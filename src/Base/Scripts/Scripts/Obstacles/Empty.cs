/*
 * Makes an obstacle whose trigger does nothing when anything enters it.
 */
using UnityEngine;

public class Empty : Obstacle 
{
    protected override void OnTriggerEnter2D(Collider2D collider){}
}
