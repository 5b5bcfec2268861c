/*
 * Destroys its own GameObject duration seconds after Start, one second by default; changing
 * duration after Start has no effect.
 */
using System;
using UnityEngine;
using System.Collections;

namespace Garmerel.Utils {
   
   public class DestroyAfter : MonoBehaviour {
      
      public float duration = 1f;

      void Start() {
         
         StartCoroutine( DestroySelf( duration ) );
      }

      IEnumerator DestroySelf(float time) {
         
         yield return new WaitForSeconds(time);
         
         UnityEngine.Object.Destroy(gameObject);
      }
      
   
   }

}
