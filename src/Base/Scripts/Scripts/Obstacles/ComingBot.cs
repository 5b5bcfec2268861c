/*
 * Drives a bot obstacle that moves along y at a fixed speed once it has been on screen, steering
 * sideways through the movement behaviour built in Awake. Each physics step it either steers and
 * scans for obstacles, or, after DestroyEffect has run, plays a scripted death flight. The scan
 * looks for an obstacle at exactly its own x inside evasionNear. If that obstacle is farther than
 * deadlockZone the bot sidesteps; if it is closer and the bot is above it, the bot freezes. The
 * static level pause and resume events stop and restart its animator and physics.
 */
using UnityEngine;
using System.Collections;

public class ComingBot : Obstacle
{
    #region Private Fields
    /// <summary>
    /// Angle passed to MoveLeft and MoveRight on every sidestep, negated for left.
    /// </summary>
    private const float rotationAngle = 30f;
    /// <summary>
    /// At or below this distance an aligned obstacle no longer causes a sidestep and can only lead
    /// to deadlock.
    /// </summary>
    private const float deadlockZone = 2f;
    #endregion

    #region Variables
    /// <summary>
    /// Written into the rigidbody's y velocity on every live step; the negative default moves the
    /// bot toward negative y.
    /// </summary>
    public float speed = -2f;
    [Range(0f, 1f)]
    public float horizontalSpeed = 0.05f;
    /// <summary>
    /// Radius of the overlap circle scanned each step, also drawn as the editor gizmo.
    /// </summary>
    public float brainRadius = 5f;
    public float evasionNear = 3f;
    public IMovable movableBehaviour;
    #endregion

    /// <summary>
    /// Scales the death flight: the velocity is the flight offset multiplied by this value.
    /// </summary>
    private float dieClipSpeed = 2.8f;
    /// <summary>
    /// Zero means the death flight has not started, so SimulateCurveAnim computes it only on its
    /// first call.
    /// </summary>
    private Vector2 velocityVector = Vector2.zero;
    private bool isActive;
    private Rigidbody2D charRigidbody;
    private Collider2D[] obstacleColliders;
    private bool isDeadLock;
    private bool isDieClipPlay;
    /// <summary>
    /// Zero means no spin chosen yet; the first death step stores the random torque here.
    /// </summary>
    private float dieTorque;

    private void OnDrawGizmosSelected() 
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, brainRadius);
    }

    private void Awake() 
    {
        // The rigidbody is fetched before the movement behaviour is built, because BotMovement is
        // given this same rigidbody.
        charRigidbody = GetComponent<Rigidbody2D>();
        movableBehaviour = new BotMovement(charRigidbody, horizontalSpeed);
        // Static events outlive the object, so OnDestroy removes both handlers.
        LevelController.OnPause += Pause;
        LevelController.OnResume += Resume;
    }

    /// <summary>
    /// Runs on every enable, so a recycled bot starts without deadlock, death flight or spin, and
    /// stays kinematic until Resume or the death flight sets it dynamic.
    /// </summary>
    private void OnEnable()
    {
        charRigidbody.isKinematic = true;
        shadow.SetActive(true);
        isDieClipPlay = false;
        isDeadLock = false;
        velocityVector = Vector2.zero;
        dieTorque = 0f;
    }

    private void OnBecameVisible()
    {
        isActive = true;
    }

    private void FixedUpdate() 
    {
        // Deadlock wins over everything: Pause runs on every step, so even after a Resume event
        // the next step makes the bot kinematic again, until OnEnable clears the flag.
        if(isDeadLock)
        {
            Pause();
            return;
        }
        
        // Nothing moves while the level is paused or before OnBecameVisible has set isActive.
        if (!Player.Contollers.level.isPause && isActive) 
        {
            if(!isDieClipPlay)
            {
                // Keeps the x velocity produced by the movement behaviour and replaces only y.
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
    /// Sets the death mode, so from the next step FixedUpdate calls SimulateCurveAnim instead of
    /// steering and scanning.
    /// </summary>
    protected override void DestroyEffect(bool deactive = true) 
    {
        shadow.SetActive(false);
        animator.SetBool("isDie", true);
        isDieClipPlay = true;
        StartCoroutine("ParticlesEffect");
        PlayDestroySound();
    }

    /// <summary>
    /// Timeline: an effect appears 0.2 below the bot, after 0.5 s the flight velocity is halved,
    /// and after another 0.5 s the object is recycled.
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
    /// Scans all colliders in brainRadius and reacts only to those on the "Obstacle" layer; several
    /// matches in one step can issue several moves.
    /// </summary>
    private void CheckObstacle()
    {
        obstacleColliders = Physics2D.OverlapCircleAll(transform.position, brainRadius);
        foreach (Collider2D col in obstacleColliders)
        {
            if (col.gameObject.layer == LayerMask.NameToLayer("Obstacle"))
            {
                // The x values must be exactly equal, and the obstacle must be closer than
                // evasionNear.
                if(charRigidbody.transform.position.x == col.transform.position.x && Vector2.Distance(transform.position, col.transform.position) < evasionNear)
                { 
                    if(Vector2.Distance(transform.position, col.transform.position) > deadlockZone)
                    {
                        // The sidestep goes left unless the bot is at or left of -cellWidth: with
                        // cellWidth 1.5, x = 0 moves left, and x = -1.5 is not greater than -1.5,
                        // so it moves right.
                        if (charRigidbody.transform.position.x > -Player.Contollers.level.cellWidth)
                        {
                            movableBehaviour.MoveLeft(-rotationAngle, false, true);
                        }
                        else
                        {
                            movableBehaviour.MoveRight(rotationAngle, false, true);
                        }
                    }
                    else if(charRigidbody.transform.position.y > col.transform.position.y)
                    {
                        // Freezes only when the obstacle is within deadlockZone and lies below the
                        // bot on y.
                        isDeadLock = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// With randRight 0, the target is 2 to the left and 10 up, so the velocity is (-2, 10) * 2.8 =
    /// (-5.6, 28), because distance times the normalized direction gives back the offset. The coin
    /// is drawn on every step, but velocity and torque are only taken from the first one.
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

        // The velocity is overwritten on every step, so only the halving in ParticlesEffect
        // changes it, while the torque is added again on each step and the spin keeps growing.
        rigidbody2D.isKinematic = false;
        rigidbody2D.velocity = velocityVector; 
        rigidbody2D.AddTorque(dieTorque);
    }

    /// <summary>
    /// Left empty, so this bot does nothing to the player's speed.
    /// </summary>
    protected override void DecreasePlayerSpeed(){}
}
