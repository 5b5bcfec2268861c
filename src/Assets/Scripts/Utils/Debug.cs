/*
 * Wraps UnityEngine.Debug so that logging and line drawing happen only in debug builds.
 * Global-namespace code that has using UnityEngine and writes Debug resolves to this class,
 * because a type in the enclosing namespace wins over an imported one.
 */
using System;
using System.Diagnostics;
using UnityEngine;

public static class Debug 
{
   static bool _isDebugBuild = false;
   
   public static bool isDebugBuild{
        // Reads the engine's flag; the setter discards any assigned value.
        get{
            return UnityEngine.Debug.isDebugBuild;
        }set{
        }
   }
   public static bool developerConsoleVisible {
		get  {
			return UnityEngine.Debug.developerConsoleVisible;
		}
		set {
			UnityEngine.Debug.developerConsoleVisible = value;
		}
	}
	
	public static void Log( object message){
		if(UnityEngine.Debug.isDebugBuild)
			UnityEngine.Debug.Log(message);
			
	}
	
	public static void Log( object message, UnityEngine.Object context){
		if(UnityEngine.Debug.isDebugBuild)
			UnityEngine.Debug.Log(message, context);
	}
	
	public static void LogError( object message){
		if(UnityEngine.Debug.isDebugBuild)
			UnityEngine.Debug.LogError(message);
	}
	
	public static void LogError( object message, UnityEngine.Object context){
		if(UnityEngine.Debug.isDebugBuild)
			UnityEngine.Debug.LogError(message, context);
	}
	
	public static void LogWarning( object message){
		if(UnityEngine.Debug.isDebugBuild)
			UnityEngine.Debug.LogWarning(message);
	}

	public static void LogWarning( object message, UnityEngine.Object context){
		if(UnityEngine.Debug.isDebugBuild)
			UnityEngine.Debug.LogWarning(message, context);
	}
	
	/// <summary>
	/// The default color is new Color(), which has all channels zero, alpha included.
	/// </summary>
	public static void DrawLine(UnityEngine.Vector3 start, UnityEngine.Vector3 end, UnityEngine.Color color = new UnityEngine.Color(), float duration = 0, bool depthTest = true){
		if(UnityEngine.Debug.isDebugBuild)
			UnityEngine.Debug.DrawLine(start, end, color, duration, depthTest);
	}
	
	public static void Break(){
		// Pauses the editor in any build, with no debug-build check.
		UnityEngine.Debug.Break();
	}
	
}
