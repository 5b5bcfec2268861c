/*
 * Decides what happens when the player's trigger touches an obstacle cell, reading the shared
 * player state through Player.Contollers. OnTriggerEnter2D picks one outcome from the boost and
 * player states: crash, destroy, kick, bump back to the previous line, or nothing. OnTriggerStay2D
 * handles pits and breakables while the player runs or is in a bubble. Destruction goes through
 * DestroyEffect, which plays the sound, pays a drop, shakes the camera, recycles the object and
 * spawns an effect. Properties load from CellLibrary in Awake, and virtual hooks let subclasses
 * change each outcome.
 */
using UnityEngine;
using System.Collections;
using System;

public class Obstacle : Cell
{
  public int cost;
  /// <summary>
  /// Sizes above 1 switch OnTriggerEnter2D to its side-hit checks.
  /// </summary>
  public int width;
  public int height;
  /// <summary>
  /// Replaced in Awake by the CellLibrary entry for id when one exists; otherwise the inspector
  /// values stay.
  /// </summary>
  public ObstacleProperty properties;
  public Animator animator;
  public GameObject shadow;
  public AudioSources audioSources;
  public GameObject destroyEffectPrefab;
  public GameObject dropEffectPrefab;
  
  /// <summary>
  /// OnTriggerStay2D fires every physics step during overlap, so these flags limit crash and
  /// destroy to once per activation; OnEnable clears them so a recycled obstacle reacts again.
  /// </summary>
  private bool crashDirtyFlag = false;
  private bool destroyDirtyFlag = false;
  
  private void Awake()
  {
    InitProperties();
  }
  
  void OnEnable()
  {
    crashDirtyFlag = false;
    destroyDirtyFlag = false;
  }
  
  void OnTriggerStay2D(Collider2D collider)
  {
    if(collider.tag == "Player")
    {
      // The bubble is checked first, so it takes precedence over the running checks.
      if(Player.Contollers.boost.currentState == BoostState.InBubble)
      {
        InBubble();
      }
      else if(Player.Contollers.state.currentState == PlayerState.Run)
      {
        if(properties.isPit && !crashDirtyFlag)
        {
          crashDirtyFlag = true;
          OnCrash();
        }
        
        if(properties.isBreakable && !destroyDirtyFlag)
        {
          destroyDirtyFlag = true;
          DestroyEffect();
        }
      }
    }    
  }
  
  protected virtual void OnTriggerEnter2D(Collider2D collider)
  {
    if(collider.tag == "Player")
    {
      // Shield wins over every other state, so a shielded jump or kick still goes to InShield.
      if(Player.Contollers.boost.currentState == BoostState.InShield)
      {
        InShield();
      }
      else if(Player.Contollers.state.currentState == PlayerState.Jump)
      {
        if(properties.isJumpable)
        {
          OnJump();
        }
        else if(!properties.isBreakable)
        {
          if(width > 1)
          {
            // Both sides are truncated toward zero: with an obstacle at x 2.0 and cellWidth 1.5
            // the left side is 3, so a player at 3.4 gives 3, matches, and crashes, while a player
            // at 2.2 gives 2 and goes to the height check.
            if((int)(transform.position.x + Player.Contollers.level.cellWidth) != (int)collider.transform.position.x)
            {
              // A player at or above the obstacle's y is bumped back to its previous line instead
              // of crashing.
              if(collider.transform.position.y >= transform.position.y)
              {
                Player.Contollers.character.ReturnToLine(Player.Contollers.character.prevMoveState);
              }
              else
              {
                OnCrash(false);
              }
            }
            else 
            {
              OnCrash(false);
            }
          }
          else 
          {
            OnCrash(false);          
          }
        }
        else
        {
          DestroyEffect();
        }        
      }
      else if(Player.Contollers.state.currentState == PlayerState.FallDownKick)
      {
        // A jumpable obstacle that is not destroyable by a jump produces no reaction to a kick.
        if(!properties.isJumpable)
        {
          OnCrash(false);
        }
        else if(properties.isDestroyableByJump)
        {
          OnKick();
        }
      }
      else if(Player.Contollers.boost.currentState == BoostState.OnRocket)
      {
        OnRocket();
      }
      else if(Player.Contollers.boost.currentState == BoostState.InBubble)
      {
        InBubble();
      }
      else if(Player.Contollers.state.currentState == PlayerState.Run)
      {
        if(height > 1)
        {
          // Different whole-number x means a side hit; a jumpable tall obstacle hit from the side
          // produces no reaction.
          if((int)collider.transform.position.x != (int)transform.position.x)
          {
            if(!properties.isJumpable)
            {
              if(collider.transform.position.y >= transform.position.y)
              {
                if(!properties.isBreakable)
                {
                  Player.Contollers.character.ReturnToLine(Player.Contollers.character.prevMoveState);
                }
                else
                {
                  DestroyEffect();
                }
              }
              else
              {
                OnCrash(false);
              }
            }
          }
          else
          {
            if(properties.isBreakable)
            {
              DestroyEffect();
            }
            else
            {
              OnCrash(false);
            }
          }
        }
        else
        {
          // A single-height breakable is destroyed whatever lane the player is in.
          if(properties.isBreakable)
          {
            DestroyEffect();
          }
          else if((int)collider.transform.position.x != (int)transform.position.x)
          {
            if(collider.transform.position.y >= transform.position.y)
            {
              Player.Contollers.character.ReturnToLine(Player.Contollers.character.prevMoveState);
            }
            else
            {
              OnCrash(false);
            }
          }
          else
          {
            OnCrash(false);
          }
        }
      }
    }
  }
  
  void OnDrawGizmos()
  {
    Gizmos.color = Color.red;
    Gizmos.DrawWireCube(transform.collider2D.bounds.center, transform.collider2D.bounds.size);
  }
  
  protected virtual void InitProperties()
  {
    var item = CellLibrary.instance.GetItem(id);
    if(item != null)
    {
      properties = item.obstacleProperty;
    }
  }
  
  protected virtual void OnJump()
  {
  }
  
  protected virtual void OnKick()
  {
    DestroyEffect();
  }
  
  protected virtual void OnRocket()
  {
    DestroyEffect();
  }
  
  protected virtual void InBubble()
  {
  }
  
  protected virtual void InShield()
  {
    // Breakable obstacles are smashed and the shield is kept; unbreakable ones cost the shield and
    // are still destroyed.
    if((Player.Contollers.boost.currentState == BoostState.InShield) && !properties.isBreakable)
    {
      Player.Contollers.character.CancelCurrentBoost();
    }
    
    DestroyEffect();
  }
  
  protected virtual void OnCrash(bool deactive = true)
  {
    // Bubble and rocket make the player immune to crashes.
    if(Player.Contollers.boost.currentState == BoostState.InBubble) return; 
    if(Player.Contollers.boost.currentState == BoostState.OnRocket) return; 
    
    Player.Contollers.state.SetState(PlayerState.Die);
    // Movable is checked before breakable, so an obstacle that is both is reported as moving.
    QuestManager.instance.ReportFailQuest(properties.isMovable ? ObstacleQuest.ObstacleType.moving : properties.isBreakable ? ObstacleQuest.ObstacleType.destroyable : ObstacleQuest.ObstacleType.undestroyable);
    // OnTriggerEnter2D passes false here, so the obstacle stays in place and only its sound plays.
    DestroyEffect(deactive);
    CrashAnim();
    AudioManager.instance.PlaySound(AudioClips.Crash);
  }
  
  protected virtual void CrashAnim()
  {
    // A crash shakes the camera twice as hard as a plain destroy.
    Player.Contollers.camera.PerformShake(0.3f);
    
    Player.Contollers.character.animator.SetBool("isRunning", false);
    if(Player.Contollers.character.GetBoostAnim("magnet").gameObject.activeSelf)
    {
      Player.Contollers.character.GetBoostAnim("magnet").SetBool("isRunning", false);
    }
  }
  
  protected virtual void DestroyEffect(bool deactive = true)
  {
    PlayDestroySound();
    
    if(deactive)
    {
      Drop();
      Player.Contollers.camera.PerformShake(0.15f);
  
      gameObject.Recycle();

      if(destroyEffectPrefab != null)
      {
        // The effect spawns 1 unit above the obstacle, and the Resources smoke at 0.7 is used when
        // no prefab is set.
        Instantiate(destroyEffectPrefab, transform.position + new Vector3(0.0f, 1f, 0f), Quaternion.identity);
      }
      else
      {
        Instantiate(Resources.Load("FX/smoke"), transform.position + new Vector3(0.0f, 0.7f, 0f), Quaternion.identity);
      }
    }
  }
  
  protected virtual void Drop()
  {
    Vector3 offset = Vector3.zero;
    if(properties.isBreakable)
    {
      // The int Random.Range excludes its upper bound, hence the +1: a maximum of 3 pays 1, 2 or
      // 3.
      UserData.instance.money.AddCount(PriceLibrary.CURRENCY[0], UnityEngine.Random.Range(1, Controls.instance.maxDropBreakable + 1));
      offset = new Vector3(0.0f, 1f, 0f);
    }
    else
    {
      UserData.instance.money.AddCount(PriceLibrary.CURRENCY[1], UnityEngine.Random.Range(1, Controls.instance.maxDropUnbreakable + 1));
      // The drop effect for unbreakable obstacles appears 4 units below the obstacle, and the one
      // for breakables 1 unit above.
      offset = new Vector3(0.0f, -4f, 0f);
    }
    
    if(dropEffectPrefab != null)
    {
      Instantiate(dropEffectPrefab, transform.position + offset, Quaternion.identity);
    }
  }
  
  protected virtual void DecreasePlayerSpeed()
  {
  }
  
  protected void PlayDestroySound()
  {
    // Sources not listed here play no sound.
    switch(audioSources)
    {
      case AudioSources.Bucket:     AudioManager.instance.PlaySound(AudioClips.Bucket); break;
      case AudioSources.Chiken:     AudioManager.instance.PlaySound(AudioClips.Chicken); break;
      case AudioSources.Duck:       AudioManager.instance.PlaySound(AudioClips.Duck); break;
      case AudioSources.Farmer:     AudioManager.instance.PlaySound(AudioClips.Farmer); break;
      case AudioSources.House:      AudioManager.instance.PlaySound(AudioClips.House); break;
      case AudioSources.Leaves:     AudioManager.instance.PlaySound(AudioClips.Leaves); break;
      case AudioSources.Pig:        AudioManager.instance.PlaySound(AudioClips.Pig); break;
      case AudioSources.Stone:      AudioManager.instance.PlaySound(AudioClips.Stone); break;
      case AudioSources.Wood:       AudioManager.instance.PlaySound(AudioClips.Wood); break;
      case AudioSources.Tractor:    AudioManager.instance.PlaySound(AudioClips.Tractor); break;
      case AudioSources.Pit:  AudioManager.instance.PlaySound(AudioClips.PitFall); break;
    }
  }
}
