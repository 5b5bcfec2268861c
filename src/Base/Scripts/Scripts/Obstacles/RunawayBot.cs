/*
 * Drives a bot obstacle that starts moving 0.7 s after it becomes visible, at the mean of the
 * player's start and maximum speed. Each live physics step it sets its y velocity, steers through
 * the movement behaviour, and reacts to nearby colliders. It jumps over low jumpable obstacles and
 * sidesteps obstacles one or two moves according to their width. It also shifts toward the x of
 * "SEventEnter" colliders. After DestroyEffect it plays the same random death flight as the other
 * bot and is recycled a second later. Level pause and resume events stop and restart its animator
 * and physics.
 */
using UnityEngine;
using System.Collections;

public class RunawayBot : Obstacle
{
    #region Private Fields
    /// <summary>
    /// Passed to MoveLeft as is and to MoveRight negated.
    /// </summary>
    private const float rotationAngle = 30f;
    #endregion

    #region Variables
    [Range(0f, 1f)]
    public float horizontalSpeed = 0.05f;
    public float brainRadius = 5f;
    public float evasionNear = 3f;
    public IMovable movableBehaviour;
    #endregion

    private float dieClipSpeed = 2.8f;
    private Vector2 velocityVector = Vector2.zero;
    /// <summary>
    /// Stays zero until ActivateAfter sets it; when the bot leaves the screen it is set to the
    /// character's vertical speed.
    /// </summary>
    private float speed;
    private bool isActive;
    private Rigidbody2D charRigidbody;
    private Collider2D[] obstacleColliders;
    /// <summary>
    /// Computed in Start from the player data: with start 4 and max 10 it is 7.
    /// </summary>
    private float maxSpeed;
    private bool isDieClipPlay;
    private float dieTorque;
    /// <summary>
    /// True for one second after a jump starts, and while true, obstacle-layer colliders are
    /// ignored.
    /// </summary>
    private bool isJump;

    private void OnDrawGizmosSelected() 
    {
        Gizmos.color = Color.red;
    }
    
    private void Awake() 
    {
        charRigidbody = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        // The animator stays off until ActivateAfter switches it on, so the bot does not animate
        // before it moves.
        animator.enabled = false;
        movableBehaviour = new BotMovement(charRigidbody, horizontalSpeed);
        LevelController.OnPause += Pause;
        LevelController.OnResume += Resume;
    }
    
    private void Start() 
    {
        maxSpeed = (Player.Data.maxSpeed + Player.Data.startSpeed) / 2;
    }

    private void OnBecameVisible()
    {
        // Every time the bot becomes visible, a new delayed activation starts.
        StartCoroutine(ActivateAfter(0.7f));
    }

    private void OnBecameInvisible()
    {
        speed = Player.Contollers.character.verticalSpeed;
    }

    /// <summary>
    /// After the delay it switches on the animator, applies maxSpeed and sets isActive so that
    /// FixedUpdate starts moving the bot.
    /// </summary>
    private IEnumerator ActivateAfter(float time)
    {
        yield return new WaitForSeconds(time);
        animator.enabled = true;
        speed = maxSpeed;
        isActive = true;
    }

    private void FixedUpdate() 
    {
        if (!Player.Contollers.level.isPause && isActive) 
        {
            if(!isDieClipPlay)
            {
                // Keeps the x velocity from the movement behaviour and replaces only y.
                rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x, speed); 
                movableBehaviour.CheckLerping();
                CheckObstacle();
            }
            else
            {
                SimulateCurveAnim();
            }
        }
    }
    
    private void OnDestroy() 
    {
        LevelController.OnPause -= Pause;
        LevelController.OnResume -= Resume;
    }
    
    private void Pause() 
    {
        animator.speed = 0;
        charRigidbody.isKinematic = true;
    }
    
    private void Resume() 
    {
        animator.speed = 1;
        charRigidbody.isKinematic = false;
    }

    /// <summary>
    /// Switches FixedUpdate to the death flight and plays the Farmer clip through the AudioManager.
    /// </summary>
    protected override void DestroyEffect(bool deactive = true) 
    {
        shadow.SetActive(false);
        animator.SetBool("isDie", true);
        isDieClipPlay = true;
        StartCoroutine("ParticlesEffect");
        AudioManager.instance.PlaySound(AudioClips.Farmer, false);
    }
    
    /// <summary>
    /// The effect appears 0.2 below the bot; after 0.5 s the flight velocity is halved, and after
    /// another 0.5 s the object is recycled.
    /// </summary>
    private IEnumerator ParticlesEffect() 
    {
        Instantiate(Resources.Load("FX/fx_playerKick"), transform.position + new Vector3(0, -0.2f, 0), Quaternion.identity);
        yield return new WaitForSeconds(0.5f);
        velocityVector /= 2;
        yield return new WaitForSeconds(0.5f);
        gameObject.Recycle();
    }

    /// <summary>
    /// Checks every collider in brainRadius. Obstacle-layer colliders count only while no jump is
    /// running, and "SEventEnter" colliders are handled in the same pass.
    /// </summary>
    private void CheckObstacle()
    {
        obstacleColliders = Physics2D.OverlapCircleAll(transform.position, brainRadius);
        foreach (Collider2D col in obstacleColliders)
        {
            if (col.gameObject.layer == LayerMask.NameToLayer("Obstacle") && !isJump)
            {
                Obstacle obstacle = col.GetComponent<Obstacle>();
                if(Vector2.Distance(transform.position, col.transform.position) < evasionNear)
                { 
                    // Only jumpable obstacles of height 1 trigger the jump animation; the sidestep
                    // below still runs in the same step.
                    if(obstacle.properties.isJumpable && obstacle.height == 1)
                    {
                        animator.Play("farmer_jump");
                        StartCoroutine(EndJumpAnim());
                    }
                    
                    // Right edge of the obstacle: its x plus the width of its collider bounds.
                    float maxObstaclePositionX = col.transform.position.x + col.bounds.size.x;
                    
                    // Example with cellWidth 1 and an obstacle at x 0 with bounds width 2, so the
                    // edge is 2: a bot at 0 gives 1 < 2 and moves left; a bot at 1.5 gives 2.5 and
                    // moves right.
                    if(charRigidbody.transform.position.x + Player.Contollers.level.cellWidth < maxObstaclePositionX)
                    {      
                        if(obstacle.width == 1)
                        {
                            movableBehaviour.MoveLeft(rotationAngle, false, true);
                        }
                        else
                        {
                            // Obstacles wider than one cell get two moves in the same direction.
                            movableBehaviour.MoveLeft(rotationAngle, false, true);
                            movableBehaviour.MoveLeft(rotationAngle, false, true);
                        }
                    }
                    else
                    {
                        if(obstacle.width == 1)
                        {
                            movableBehaviour.MoveRight(-rotationAngle, false, true);
                        }
                        else
                        {
                            movableBehaviour.MoveRight(-rotationAngle, false, true);
                            movableBehaviour.MoveRight(-rotationAngle, false, true);
                        }
                    }
                }
            }
            
            if(col.gameObject.layer == LayerMask.NameToLayer("SEventEnter"))
            {
                // The bot moves right when it is left of the collider and left when it is right of
                // it; at equal x it does not move.
                if(charRigidbody.transform.position.x < col.gameObject.transform.position.x)
                {
                    movableBehaviour.MoveRight(-rotationAngle, false, true);
                }
                else if(charRigidbody.transform.position.x > col.gameObject.transform.position.x)
                {
                    movableBehaviour.MoveLeft(rotationAngle, false, true);
                }
            }
        }
    }

    /// <summary>
    /// Blocks obstacle checks for one second, which keeps the jump from being started again on
    /// every step.
    /// </summary>
    private IEnumerator EndJumpAnim()
    {
        isJump = true;

        yield return new WaitForSeconds(1f);
        
        isJump = false;
    }

    /// <summary>
    /// With randRight 1, the velocity becomes (2, 10) * 2.8 = (5.6, 28) and the torque -15. Only
    /// the first call sets them, because later calls find both non-zero.
    /// </summary>
    private void SimulateCurveAnim()
    {
        float rotate = 0f;
        float changeDir = 0f;

        float deviation = 10;

        int randRight = Random.Range(0, 2);
        if (randRight == 0)
        {
            rotate = 15f;
            changeDir = -2;
        }
        else
        {
            rotate = -15f;
            changeDir = +2;
        }

        if (velocityVector == Vector2.zero)
        {
            Vector2 flightTarget = new Vector2(transform.position.x + changeDir, transform.position.y + deviation);
            Vector2 direction = (flightTarget - new Vector2(transform.position.x, transform.position.y)).normalized;

            float distance = Vector2.Distance(transform.position, flightTarget);

            velocityVector = distance * direction * dieClipSpeed;
        }

        if (dieTorque == 0f)
        {
            dieTorque = rotate;
        }

        // The velocity is set again on every step and the torque is added on every step.
        rigidbody2D.isKinematic = false;
        rigidbody2D.velocity = velocityVector; 
        rigidbody2D.AddTorque(dieTorque);
    }

    /// <summary>
    /// Left empty, so this bot does nothing to the player's speed.
    /// </summary>
    protected override void DecreasePlayerSpeed(){}
}
