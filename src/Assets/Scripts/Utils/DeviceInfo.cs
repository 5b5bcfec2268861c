/*
 * Reads device details through static calls into a Java class on the Android side, passing the
 * current Unity activity where the Java method takes it. Init creates that class once, either from
 * Awake or from an explicit call. Every Java-backed property needs Init to have run first, because
 * javaClass stays null until then.
 */
using UnityEngine;


public class DeviceInfo : MonoBehaviour {

   public enum NETWORK_TYPE {
		GPRS = 1,
		EDGE = 2,
		UMTS = 3,
		HSDPA = 8,
		HSUPA = 9,
		HSPA = 10
	};
	
	//Implementation to get infomation from Android via JAVA
	static AndroidJavaClass	javaClass=null;
	
	public class Android
	{
	    public static AndroidJavaClass GetUnityPlayer(){

			AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

			return playerClass;
		}

		public static AndroidJavaObject GetUnityActivity()
		{
			AndroidJavaObject obj = GetUnityPlayer().GetStatic<AndroidJavaObject>("currentActivity");

			return obj;
		}
	}

	void Awake()
	{	
	    Init();
	}

	public static void Init()
	{
	    // Repeat calls keep the existing class object.
	    if(javaClass!=null)
			return;

		javaClass= new AndroidJavaClass("com.GarmeRel.deviceinfo.Main");
	}
	
	// Get the memory used by the application on the device
    public static string usedRamMemory{

		get{
		   return javaClass.CallStatic<string>("UsedRamMemory");
		}

	}
	
	/// <summary>
	/// AndroidUI enables full screen only when this value is 19 or above.
	/// </summary>
	public static int SDKVersion{
	
	   get{
        
            return javaClass.CallStatic<int>("APIVersion");
        }
        
    }
    
    public static string bundleVersion{
       
       get{
          return javaClass.CallStatic<string>("GetBundleVersion", Android.GetUnityActivity());
       }
       private set{
       }
    }

    public static string systemVersion
    {
       get{
          return string.Empty;
       }
    }
    
   public static string platform
   {
       get{
           return "and";
       }
    
    }
    
    public static int NetworkType {
		get{
			return javaClass.CallStatic<int>("NetworkType", Android.GetUnityActivity());
		}
	}
	
	public static bool isWiFiConnected{
		get{
			return javaClass.CallStatic<bool>("isWifiConnected", Android.GetUnityActivity());
		}
	}

}
