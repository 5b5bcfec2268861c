/*
 * Raises itself 1 unit at start, then each physics step while visible, not paused and the player
 * is alive, moves down by verticalSpeed times 0.0007: a speed of 10 gives 0.007 per step.
 */
using UnityEngine;
public class Parallax : MonoBehaviour
{
  private Transform tr;
  private bool visible;
  
  void Start()
  {
    tr = transform;
    
    var p = tr.position;
    p.y += 1;
    tr.position = p;
  }
  
  void OnBecameVisible()
  {
    visible = true;
  }
  
  void OnBecameInvisible()
  {
    visible = false;
  }
  
  void FixedUpdate()
  {
    if(Player.Contollers.state.currentState == PlayerState.Die)
      return;

    if(!Player.Contollers.level.isPause)
    {
      if(visible)
      {
        var p = tr.position;
        p.y -= Player.Contollers.character.verticalSpeed * 0.0007f;
        tr.position = p;
      }
    }
  }
}
