/*
 * Moves the camera toward a target each physics step, widens the main orthographic camera to a
 * capped size, and adds a decaying random shake. FixedUpdate runs the zoom, then Follow, then
 * Shake, so the shake offset is layered on top of the follow position. Follow goes through
 * CheckLockAxis, which also runs the x-reset started by ResetTarget when the x axis is locked.
 * Awake needs target to be set, because it reads the target's starting position.
 */
using System;
using UnityEngine;

public class FollowCamera: MonoBehaviour
{
  public GameObject target;
  public Vector3 offset;
  public float velocityFactor = 5.0f;
  public float lerpFraction = 10.0f;
  public LockByAxis lockByAxis;
  
  [HideInInspector] public float worldScreenHeight;
  [HideInInspector] public float worldScreenWidth;
  [HideInInspector] public float targetScaleX;
  [HideInInspector] public float targetScaleY;
  
  private float velocity = 0.0f;
  private Vector3 targetPosition = Vector3.zero;
  private Vector3 defaultTargetPos;
  private bool resetFlag = false;
  
  [Range(0, 100)]
  public float maxPercentScale = 30f;
  private float targetOrthoSize;
  private float zoomSpeed = 0.5f;
  
  public float shakeForce = 0.15f;
  public float shakeSpeed = 1.0f;
  private bool isShake = false;
  private float shake = 0f;
  
  private float lastSpeed;
  private bool isNegative;
  private float defaultCamSize;
  private float maxCamSize;
  private float zoomFactor;
  
  void Awake()
  {
    defaultCamSize = Camera.main.orthographicSize;
    // The default size grown by maxPercentScale percent: a size of 5 at 30 gives 6.5.
    maxCamSize = Camera.main.orthographicSize + (defaultCamSize * (maxPercentScale / 100f));
    targetOrthoSize = Camera.main.orthographicSize;
    
    targetPosition = transform.position;
    defaultTargetPos = target.transform.position;
    
    worldScreenHeight = Camera.main.orthographicSize * 2;
    // Width in world units from the screen aspect: a height of 10 at 1920x1080 gives about 17.78.
    worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;
    
    // This rate covers the zoom range in six seconds: (6.5 - 5) / 6 = 0.25 units per second.
    zoomFactor = (maxCamSize - defaultCamSize)/6f;
  }
  
  void FixedUpdate()
  {
    // The size only grows, and once it reaches maxCamSize it is left alone.
    if(Camera.main.orthographicSize < maxCamSize)
      Camera.main.orthographicSize = Mathf.MoveTowards(Camera.main.orthographicSize, maxCamSize, Time.deltaTime * zoomFactor);
    
    Follow();
    Shake();
  }
  
  public void PerformShake(float force = 0.15f)
  {
    shakeForce = force;
    // Restarts the timer, so a shake requested during an active one extends it.
    shake = 1f;
    isShake = true;
  }
  
  void Shake()
  {
    if(isShake)
    {
      if (shake > 0)
      {
        // Adds a random offset inside a sphere of radius shakeForce each step while the timer
        // counts down from 1 at shakeSpeed per second, so a speed of 1 shakes for one second.
        transform.localPosition += UnityEngine.Random.insideUnitSphere * shakeForce;
        shake -= Time.deltaTime * shakeSpeed;
      }
      else
      {
        shake = 0;
        // Sets local x to 0 and z to -10 and keeps the current y.
        transform.localPosition = new Vector3(0f, transform.localPosition.y, -10);
        isShake = false;
      }
    }
  }
  
  void ZoomBySpeed()
  {
    float cameraSpeed = Player.Contollers.character.verticalSpeed;
    if(cameraSpeed > lastSpeed)
    {
      isNegative = false;
    }
    else if(cameraSpeed < lastSpeed)
    {
      isNegative = true;
    }
    
    lastSpeed = cameraSpeed;
    // The size shrinks while speed falls and grows while it rises, and stays clamped between the
    // default and maximum sizes.
    if(isNegative)
    {
      targetOrthoSize -= (Player.Contollers.character.verticalSpeed * zoomSpeed) / 1000f;
    }
    else
    {
      targetOrthoSize += (Player.Contollers.character.verticalSpeed / 250f) * zoomSpeed;
    }
    
    targetOrthoSize = Mathf.Clamp(targetOrthoSize, defaultCamSize, maxCamSize);
    Camera.main.orthographicSize = Mathf.MoveTowards(Camera.main.orthographicSize, targetOrthoSize, Time.deltaTime * 2f);
  }
  
  void Follow()
  {
    if(target != null)
    {
      var _pos = transform.position;
      CheckLockAxis(ref _pos);
      
      // Locked axes were copied from the target, so the direction has no component on them and
      // adds no movement there.
      Vector3 direction = target.transform.position - _pos;
      velocity = direction.magnitude * velocityFactor;
      // The step is distance times velocityFactor times the fixed step: 2 units away with factor 5
      // and a step of 0.02 gives 0.2.
      targetPosition = transform.position + (direction.normalized * velocity * Time.fixedDeltaTime);
      // Vector3.Lerp clamps its fraction to 1, so the default lerpFraction of 10 puts the camera
      // directly on targetPosition plus offset.
      transform.position = Vector3.Lerp(transform.position, targetPosition + offset, lerpFraction);
    }
  }
  
  public void ResetTarget()
  {
    resetFlag = true;
  }
  
  void CheckResetFlag()
  {
    if(resetFlag)
    {
      // Moves x by 10% of the remaining gap each step until it is within 0.1 of the target's
      // starting x, then clears the flag.
      if(Mathf.Abs(transform.position.x - defaultTargetPos.x) > 0.1f)
      {
        Vector3 toTargetPos = new Vector3(defaultTargetPos.x, transform.position.y, transform.position.z);
        transform.position = Vector3.Lerp(transform.position, toTargetPos, 0.1f);
      }
      else
      {
        resetFlag = false;
      }
    }
  }
  
  void CheckLockAxis(ref Vector3 position)
  {
    if(lockByAxis.X)
    {
      position.x = target.transform.position.x;
      CheckResetFlag();
    }
    
    if(lockByAxis.Y)
    {
      position.y = target.transform.position.y;
    }
    
    if(lockByAxis.Z)
    {
      position.z = target.transform.position.z;
    }
  }
}
