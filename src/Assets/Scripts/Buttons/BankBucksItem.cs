/*
 * Fills one bank row for a bucks offer: shows the entry's amount and the given price string, picks
 * a sprite from the entry's id, and wires the button to play the bank sound and pass the entry's
 * identifier to the caller's callback.
 */
using UnityEngine ;
using UnityEngine.UI ;
using System ;

public class BankBucksItem : MonoBehaviour {
	
	[ SerializeField ]
	private Image image ;
	
	[ SerializeField ]
	private Text count ;
	
	[ SerializeField ]
	private Button button ;
	
	[ SerializeField ]
	private Text buttonText ;
	
	[ SerializeField ]
	private Sprite [ ] images ;
		
	public void Load ( BankLibItem lib , string price , Action<string > callback )
	{
		count . text	= lib . amount . ToString ();
		
		buttonText . text = price ;
		
		LoadImage ( lib . id ) ;
		
		// Each call to Load adds one more listener, and earlier ones are not removed.
		button . onClick . AddListener ( () =>{
			
			AudioManager . instance . PlaySound ( AudioClips . BankButton ) ;
			
			if ( callback != null )
			{
				callback ( lib . identifier ) ;
			}
		} ) ;
	}
		
        
	/// <summary>
	/// Ids 7 through 11 map to images[0] through images[4], so id 9 gets images[2]; any other id
	/// leaves the current sprite as it is.
	/// </summary>
	private void LoadImage ( int id )
	{
		switch ( id )
		{
		case 7:
			image . sprite = images [ 0 ];
			break;
		case 8:
			image . sprite = images [ 1 ];
			break;
		case 9:
			image . sprite = images [ 2 ];
			break;
		case 10:
			image . sprite = images [ 3 ];
			break;
		case 11:
			image . sprite = images [ 4 ];
			break;
		}
	}
}
