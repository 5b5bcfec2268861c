/*
 * Makes a pit obstacle that crashes a player who enters it unless the player is jumping or in a
 * bubble, then snaps the character into a cell of the pit and switches on the in-hole animation.
 */
using UnityEngine;

public class Pit : Obstacle 
{
    protected override void InitProperties()
    {
        base.InitProperties();
        // Marks this obstacle as a pit in its shared properties after the base setup.
        properties.isPit = true;
    }

    protected override void OnTriggerEnter2D(Collider2D collider) 
    {
        if (collider.tag == "Player") 
        {
            if (Player.Contollers.state.currentState != PlayerState.Jump && 
                Player.Contollers.boost.currentState != BoostState.InBubble) 
            {
                OnCrash(true);
            }
        }
    }

    /// <summary>
    /// Moves the character to a cell of the pit, starting from the pit's origin. Example with width
    /// 3, cellWidth 1, pit x 0 and player x 1.4: 1.4 &gt; 0 adds 1, and 1.4 &gt; 1 adds 1 more, so
    /// pos.x becomes 2. The height works the same way on y.
    /// </summary>
    protected override void CrashAnim() 
    {
        Vector3 pos = transform.position;
       
        if (width > 1) 
        {
            if (Player.Contollers.character.transform.position.x > transform.position.x)
            {   
                pos.x += Player.Contollers.level.cellWidth;    
            }
            
            if (width > 2) 
            {
                if (Player.Contollers.character.transform.position.x > transform.position.x + Player.Contollers.level.cellWidth) 
                {
                    pos.x += Player.Contollers.level.cellWidth;
                }    
            }
        }

        if (height > 1) 
        {
            if (Player.Contollers.character.transform.position.y > transform.position.y) 
            {
                pos.y += Player.Contollers.level.cellHeight;
            }
            if (height > 2) 
            {
                if (Player.Contollers.character.transform.position.y > transform.position.y + Player.Contollers.level.cellHeight) 
                {
                    pos.y += Player.Contollers.level.cellHeight;
                }
            }
        }

        Player.Contollers.character.transform.position = pos;

        // The magnet animation is stopped only when its object is active.
        if (Player.Contollers.character.GetBoostAnim("magnet").gameObject.activeSelf) 
        {
            Player.Contollers.character.GetBoostAnim("magnet").SetBool("isRunning", false);
        }
        Player.Contollers.character.animator.SetBool("inHole", true);
    }

    /// <summary>
    /// Left empty, so the pit shows no effect when it is destroyed.
    /// </summary>
    protected override void DestroyEffect(bool deactive = true) {}
}
