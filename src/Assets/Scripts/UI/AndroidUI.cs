using Garmerel.Utils;
using UnityEngine;

/// <summary>
/// Switches the Android activity into sticky immersive full screen, hiding both the status and
/// navigation bars.
/// </summary>
public class AndroidUI : MonoBehaviour {


    //Hide Navigation UI
	private const int SYSTEM_UI_FLAG_HIDE_NAVIGATION = 0x00000002;
	//Keep the view from changing while allowing us to toggle the visibilty of the navigation button. 
    private const int SYSTEM_UI_FLAG_LAYOUT_STABLE = 0x00000100; 	
	//Lay out the activity content as if the navigation bar were hidden.
	private const int SYSTEM_UI_FLAG_LAYOUT_HIDE_NAVIGATION = 0x00000200;
    //Lay out the activity content under the status bar.
    private const int SYSTEM_UI_FLAG_LAYOUT_FULLSCREEN = 0x00000400;
    //Activities that are only interested in receiving notification that the system has entered an immersive mode can set this flag in addition to the standard flags described above that hide system UI elements and resize the activity content view.
    private const int SYSTEM_UI_FLAG_IMMERSIVE = 0x00000800;
	//Like SYSTEM_UI_FLAG_IMMERSIVE, but allows debounced, transient touch gestures to cause the system bars to appear temporarily and return to their hidden state if left untouched.
    private const int SYSTEM_UI_FLAG_IMMERSIVE_STICKY = 0x00001000;
    //Hide status bar
	private const int SYSTEM_UI_FLAG_FULLSCREEN = 0x00000004;
	
	//Making naviagation bar opacity fade
	private const int SYSTEM_UI_FLAG_LOW_PROFILE = 0x00000001;

	private delegate void ProcessPtr();
	
	private static AndroidJavaObject viewInstance;
	
	/// <summary>
	/// Static and parameterless so it can be wrapped as a Java runnable. It reads the decor view
	/// that EnableFullScreen stored.
	/// </summary>
	private static void Process(){
		
		if(viewInstance != null){
			// The combined value is 0x1706: 0x2 | 0x4 | 0x100 | 0x200 | 0x400 | 0x1000.
			viewInstance.Call("setSystemUiVisibility",(
				SYSTEM_UI_FLAG_HIDE_NAVIGATION |
				SYSTEM_UI_FLAG_LAYOUT_STABLE | 
				SYSTEM_UI_FLAG_LAYOUT_HIDE_NAVIGATION | 
				SYSTEM_UI_FLAG_LAYOUT_FULLSCREEN | 
				SYSTEM_UI_FLAG_IMMERSIVE_STICKY |
				SYSTEM_UI_FLAG_FULLSCREEN
				));
		}else{
			Debug.Log("Android view instance is null");
		}
	}
	
	public static void EnableFullScreen(){
		
		// Immersive sticky mode needs API level 19, so older devices are left unchanged.
		// DeviceInfo.Init must have run first.
		if(DeviceInfo.SDKVersion >= 19){
			using(AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
				
				AndroidJavaObject activity = cls.GetStatic<AndroidJavaObject>("currentActivity");
				AndroidJavaObject win = activity.Call<AndroidJavaObject>("getWindow");
				viewInstance = win.Call<AndroidJavaObject>("getDecorView");
				
				
				AndroidJavaRunnable action = new AndroidJavaRunnable(new ProcessPtr(Process).Invoke);
				
				// View flags must be set on the Android UI thread, not Unity's thread, hence the
				// runnable.
				activity.Call("runOnUiThread",action);
			} 
		}
	}
}
