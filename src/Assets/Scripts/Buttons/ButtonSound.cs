/*
 * Plays the configured clip (ButtonClick by default) on each click of the Button on the same
 * object; an object without a Button gets no listener.
 */
using UnityEngine.UI ;
using UnityEngine ;

public class ButtonSound : MonoBehaviour {
	
	[ SerializeField ]
	private AudioClips tag = AudioClips . ButtonClick ;
	
	private void Awake ()
	{
		Button myButton = GetComponent < Button > () ;
		
		if ( myButton != null )
		{
			myButton . onClick . AddListener ( ()
				
				
				
				
				=>{
					AudioManager . instance . PlaySound ( tag ) ;
				}
			
			) ;
		}
	}
}
