/*
 * Attribute that carries a free-text description for whatever it marks.
 */
using System;

namespace Garmerel.Utils {

   public sealed class DebugBuild : Attribute {
   
      public string desc;
      
      public DebugBuild(string _desc){
         desc = _desc;
      }
   
   }
}
