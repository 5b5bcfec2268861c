/*
 * Gives a group of menu buttons one selected state: a click plays Grass on this button and
 * GrassInverse on the button clicked before it, tracked in the static lastButton that every
 * MenuButton shares.
 */
using UnityEngine ;
using UnityEngine.UI ;
using Garmerel ;

public class MenuButton : MonoBehaviour {
	
	
    public static Animator lastButton ;
	
    private Animator animator ;

    private void Awake () {
        animator = GetComponent < Animator > () ;

        GetComponent < Button > () . onClick . AddListener ( ()=>{
            if ( lastButton != null && lastButton != animator )
            {
                lastButton . Play ( "GrassInverse" ) ;
            }
            lastButton = animator ;
            animator.Play ( "Grass" ) ;
        } ) ;
    }
}
