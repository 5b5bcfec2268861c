/*
 * When the sprite leaves every camera's view while its object is active, it waits one second and
 * then calls Recycle on the object.
 */
using UnityEngine;
using System.Collections;
using System;
[RequireComponent(typeof(SpriteRenderer))]
public class ObstacleVisibility : MonoBehaviour, IVisible
{
  public void OnBecameInvisible()
  {
    if(gameObject.activeInHierarchy)
    {
      StartCoroutine(PushObject());
    }
  }
  
  IEnumerator PushObject(float afterTime = 1f)
  {
    yield return new WaitForSeconds(afterTime);
    gameObject.Recycle();
  }
}
