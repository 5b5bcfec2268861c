/*
 * When the sprite leaves every camera's view while its object is active, it waits half a second
 * and then calls Recycle on the object.
 */
using UnityEngine;
using System.Collections;
using System;
[RequireComponent(typeof(SpriteRenderer))]
public class DecoreVisibility : MonoBehaviour, IVisible
{
  public void OnBecameInvisible()
  {
    if(gameObject.activeInHierarchy)
    {
      StartCoroutine(PushObject());
    }
  }

  IEnumerator PushObject(float afterTime = 0.5f)
  {
    yield return new WaitForSeconds(afterTime);
    gameObject.Recycle();
  }
}
