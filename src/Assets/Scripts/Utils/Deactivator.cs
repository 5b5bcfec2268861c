/*
 * Turns off its own GameObject when Perform is called.
 */
using UnityEngine;

namespace Garmerel.Utils {
   public class Deactivator : MonoBehaviour {
   
      public void Perform(){
         gameObject.SetActive(false);
      }
   
   }
}
