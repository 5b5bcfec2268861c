/*
 * Moves the player character upward at a set speed every physics step, turns keys and swipe
 * gestures into sideways moves, jumps and boosts, and counts the distance climbed for the score
 * and level statistics. Initialize must run before anything else: Update and FixedUpdate do
 * nothing until it sets isInitialize, and it subscribes the swipe and pause handlers that
 * OnDestroy removes. Each boost is started through Player.Contollers.boost with a finish action
 * that puts speed and visuals back, which runs when another boost replaces it or it is cancelled.
 * Die and Reincarnation freeze and restore the rigidbody, collider and input lock.
 */
using UnityEngine;
using Garmerel;
using Garmerel.Utils;
using Garmerel.Inputs.Mobile;
using System.Collections;
using System.Collections.Generic;

public class PlayerController : MonoBehaviour 
{
	public IMovable movableBehaviour;
	public delegate void MovementEnd();
	public event MovementEnd onMovementEnd;
	public delegate void OnTriggerEnterDelegate(Collider2D collider);
	public event OnTriggerEnterDelegate OnTriggerEnter;

	[HideInInspector]
	public Animator animator;
	
	/// <summary>
	/// Initialize multiplies this by 1.25, so the default 0.25 becomes 0.3125 at run time.
	/// </summary>
	[Range(0.0f, 1.0f)]
	public float horizontalSpeed = 0.25f;
	public float verticalSpeed;
	public float rotationSpeed;
	
	[HideInInspector]
	public float verticalMaxSpeed;

	public MovementState movementState;
	[HideInInspector]
	public MovementState prevMoveState;
	
	private Rigidbody2D charRigidbody;
	private Vector2 prevVelocity;

	public float jumpDuration = 0.1f;
	public float kickDuration = 0.1f;
	/// <summary>
	/// Initialize replaces the rocket, magnet and shield durations with the efficiency at the
	/// user's boost level, and the gold horseshoe buff adds 5 seconds to each.
	/// </summary>
	public float onRocketDuration = 4f;
	public float onMagnetDuration = 3f;
	public float onShieldDuration = 1f;
	public float fallDownKickDuration = 0.05f;

	public float passDistance 
	{
		get;
		private set;
	}
	public float godDuration;

	public float speedUpAfter;
	public float speedUpDelta;
	public bool isLock = false;
	public Animator[] boosts;
	
	public bool heartBuffAvailable = false;

	/// <summary>
	/// Doubled once per coin entry in the start-up buff list, so two coin entries give 4.
	/// </summary>
	public int coinBuff = 1;

	public GameObject shadow;
	private Vector3 startPos;
	private float distance;
	private float speedUpDistance;
	private bool isFirstCollideDone = false;
	private bool isSetMovementState = false;
	private float prevVerticalSpeed;
	private Collider2D[] magnetColliders;
	/// <summary>
	/// Radius in world units of the magnet's coin search; rotationAngle also serves as the magnet's
	/// pull factor.
	/// </summary>
	private const float fieldRadius = 5f;
	private const float rotationAngle = 10f;
	
	private bool isPepperBuff = false;
	private Vector3 defaultScale;
	private Vector3 defaultShadowOffset;
	private Vector3 defaultShadowScale;
	private SpriteRenderer godModeRenderer;
	private SpriteRenderer playerRenderer;
	private Sprite godModeFirstFrame;

	private bool isInitialize = false;
	private int lastDistanceChecked;

	void OnDestroy()
	{
		SwipeGestureRecognizer.Swipe -= SwipeHandler;
		LevelController.OnPause -= Pause;
		LevelController.OnResume -= Resume;
	}

	/// <summary>
	/// Fixes the start at (0, 4, 0) and captures the default scale and shadow transform that the
	/// jump and bubble finish handlers restore. A boosts entry named godMode must exist, since its
	/// renderer is read here. Buffs are applied last because the gold horseshoe adds to the boost
	/// durations loaded just above; applying them earlier would lose that bonus.
	/// </summary>
	public void Initialize() 
	{
		charRigidbody = GetComponent<Rigidbody2D>();
		animator = GetComponentInChildren<Animator>();

		playerRenderer = animator.gameObject.GetComponent<SpriteRenderer>();

		transform.position = Vector3.zero;
		transform.position += new Vector3(0f, 4f, 0f);
		startPos = transform.position;
		defaultScale = charRigidbody.transform.localScale;
		defaultShadowOffset = shadow.transform.localPosition;
		defaultShadowScale = shadow.transform.localScale;
		godModeRenderer = GetBoostAnim("godMode").gameObject.GetComponent<SpriteRenderer>();
		godModeFirstFrame = GetBoostAnim("godMode").gameObject.GetComponent<SpriteRenderer>().sprite;
		horizontalSpeed *= 1.25f;

		SwipeGestureRecognizer.Swipe += SwipeHandler;
		movableBehaviour = new PlayerMovement(charRigidbody);
		LevelController.OnPause += Pause;
		LevelController.OnResume += Resume;
		
		this.verticalSpeed = Player.Data.startSpeed;
		this.verticalMaxSpeed = Player.Data.maxSpeed;
		

		Player.Contollers.state.SetState(PlayerState.Run);
		animator.SetBool("isRunning", true);

		int magnetLevel = UserData.instance.boosts.GetCurrentLevel(BoostsID.Magnet); 
		onMagnetDuration = BoostLibrary.instance.GetItem(BoostsID.Magnet).GetEfficiency(magnetLevel).efficiency;
		int rocketLevel = UserData.instance.boosts.GetCurrentLevel(BoostsID.Rocket);
		onRocketDuration = BoostLibrary.instance.GetItem(BoostsID.Rocket).GetEfficiency(rocketLevel).efficiency;
		int shieldLevel = UserData.instance.boosts.GetCurrentLevel(BoostsID.Shield);
		onShieldDuration = BoostLibrary.instance.GetItem(BoostsID.Shield).GetEfficiency(shieldLevel).efficiency;
		InitBuffs(LevelController.buffsID);

		isInitialize = true;
	}

	/// <summary>
	/// A null list applies nothing; unknown IDs are ignored and a repeated ID applies its buff
	/// again.
	/// </summary>
	public void InitBuffs(int[] buffArray)
	{
		if(buffArray == null)
		{
			return;
		}
		for (int i = 0; i < buffArray.Length; i++)
		{
			switch ((Buffs)buffArray[i]) 
			{
			case Buffs.Coin:
				InitCoinBuff();
				break;
			case Buffs.Pepper:
				InitPepperBuff();
				break;
			case Buffs.Heart:
				InitHeartBuff();
				break;
			case Buffs.Gold_Horseshoe:
				InitGoldHorseshoeBuff();
				break;
			}
		}
	}

	private void InitCoinBuff()
	{
		coinBuff = coinBuff * 2;
		UserData.instance.buffs.AddCount((int)Buffs.Coin, -1);
	}

	/// <summary>
	/// Runs at double start speed as a rocket boost lasting 100 seconds, and CalculateDistance
	/// cancels it once 200 distance has been covered. rocketFinish goes both to the expiry and to
	/// SetState, which runs it if another boost replaces this one, and it restores the start speed.
	/// </summary>
	private void InitPepperBuff()
	{
		UserData.instance.buffs.AddCount((int)Buffs.Pepper, -1);
		isPepperBuff = true;

		prevVerticalSpeed = Player.Data.startSpeed;
		verticalSpeed = Player.Data.startSpeed * 2f;
		System.Action rocketFinish = () => { verticalSpeed = prevVerticalSpeed; isPepperBuff = false; };
		Player.Contollers.boost.SetState(BoostState.OnRocket, Player.Contollers.boost.PerformTransition(100f, BoostState.Empty, rocketFinish), rocketFinish);
	}

	private void InitHeartBuff()
	{
		heartBuffAvailable = true;
	}

	private void InitGoldHorseshoeBuff()
	{
		UserData.instance.buffs.AddCount((int)Buffs.Gold_Horseshoe, -1);
		onMagnetDuration = onMagnetDuration + 5f;
		onRocketDuration = onRocketDuration + 5f;
		onShieldDuration = onShieldDuration + 5f;
	}

	/// <summary>
	/// Reset is called before SetState because the player state controller ignores every change
	/// while in Die until its reset flag is set. Velocity comes back from the value Die saved, and
	/// transformPlayer lifts the body 5 units first. Any boost is cancelled, running its finish
	/// action, and input and the collider are re-enabled only after a 0.5 delay.
	/// </summary>
	public void Reincarnation(bool transformPlayer = false)
	{
		playerRenderer.sortingLayerID = 1;
		if(transformPlayer)
		{
			charRigidbody.position += new Vector2(0f, 5f);
		}
		charRigidbody.velocity = prevVelocity;
		charRigidbody.isKinematic = false;

		Player.Contollers.state.Reset();
		Player.Contollers.state.SetState(PlayerState.Run);
		CancelCurrentBoost();

		AudioManager.instance.PlayMusic();
		AudioManager.instance.PlayRun();
		
		this.Invoke(0.5f, () => 
		{ 
			isLock = false; 
			this.gameObject.collider2D.enabled = true;
		});
	}

	public void Die()
	{
		// The velocity is saved before the body turns kinematic so Reincarnation can restore it;
		// the sorting layer is swapped back there too.
		this.gameObject.collider2D.enabled = false;
		prevVelocity = charRigidbody.velocity;
		charRigidbody.isKinematic = true;
		isLock = true;
		playerRenderer.sortingLayerID = 7;
		Player.Contollers.character.rigidbody2D.velocity = Vector2.zero;

		AudioManager.instance.StopRun();
	}


	public void SetInputLock(bool lockState) 
	{
		isLock = lockState;
	}


	private void FixedUpdate()
	{
		if(!isInitialize)
			return;
		// Paused or dead players get no upward push, lateral lerp or magnet pull.
		if(Player.Contollers.level.isPause || Player.Contollers.state.currentState == PlayerState.Die)
			return;
		MoveUp();
		movableBehaviour.CheckLerping();
		CheckMagnetArea();
		
	}

	void Update ()
	{
		if(!isInitialize)
			return;
		if(Player.Contollers.level.isPause)
			return;
		// Distance and speed-up keep running while input is locked; only key handling stops.
		CalculateDistance();
		SpeedUp();
		if (!isLock ) 
		{
			HandleInput();
		}
	}
	private void OnTriggerEnter2D(Collider2D collider)
	{
		// Spawn triggers are matched by the clone's name; a segment is spawned and the trigger's
		// DestroyAfter component is enabled. Every collider, spawn triggers included, is then
		// passed to OnTriggerEnter subscribers.
		if(collider.name == "SpawnTrigger(Clone)")
		{
			Player.Contollers.level.SpawnMainSegment();
			collider.GetComponent<DestroyAfter>().enabled = true;
		}
		
		if(OnTriggerEnter != null)
		{
			OnTriggerEnter(collider);
		}
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(transform.collider2D.bounds.center, transform.collider2D.bounds.size);
	}
	
	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position, fieldRadius);
	}

	private void Pause()
	{
		charRigidbody.isKinematic = true;
		animator.speed = 0f;
	}

	private void Resume()
	{
		charRigidbody.isKinematic = false;
		animator.speed = 1f;
	}
	
	private void MoveUp ()
	{
		// Only the vertical velocity is overwritten each step, so sideways motion from the
		// movement behaviour is kept.
		if(Player.Contollers.state.currentState != PlayerState.Die)
			charRigidbody.velocity = new Vector2 (charRigidbody.velocity.x, verticalSpeed);
		else
		{
			charRigidbody.velocity = Vector2.zero;
			this.enabled = false;
		}
	}

	/// <summary>
	/// speedUpDistance is the next threshold and is set lazily to speedUpAfter. With speedUpAfter
	/// 50 and speedUpDelta 0.5, crossing 50 raises the speed by 0.5 and moves the threshold to 100,
	/// and at most one step happens per frame. During rocket or bubble the threshold still advances
	/// but no speed is added, so those steps are lost. Because the check comes before the add, the
	/// speed can end up to one delta above verticalMaxSpeed.
	/// </summary>
	private void SpeedUp()
	{
		if(!isFirstCollideDone)
			return;
		if(speedUpDistance == 0f)
		{
			speedUpDistance = speedUpAfter;
		}
		if(verticalSpeed < verticalMaxSpeed && passDistance > speedUpDistance)
		{
			speedUpDistance += speedUpAfter;
			if(Player.Contollers.boost.currentState != BoostState.InBubble && Player.Contollers.boost.currentState != BoostState.OnRocket)
			{
				verticalSpeed += speedUpDelta;
				Player.Data.speed = verticalSpeed;
			}
		}
	}

	/// <summary>
	/// Pushes the player back the opposite way of the given state: Left moves right and Right moves
	/// left, each with its bounce animation. Null or other states only play the sound and effect.
	/// </summary>
	public void ReturnToLine(MovementState movementState)
	{
		AudioManager.instance.PlaySound(AudioClips.Dodge, false);
		Instantiate(Resources.Load("FX/fx_playerKick"), transform.position + new Vector3(0f, 0.7f, 0f), Quaternion.identity);
		switch(movementState)
		{
			case MovementState.Left:
				movableBehaviour.MoveRight(-rotationAngle, true, false);
				animator.Play("player_boomLeft");
				break;
			case MovementState.Right:
				movableBehaviour.MoveLeft(rotationAngle, true, false);
				animator.Play("player_boomRight");
				break;
			default:
				break;
		}
	}

	private void Kick()
	{
		Player.Contollers.state.SetState(PlayerState.Kick);
		StartCoroutine(Player.Contollers.state.PerformTransition(kickDuration, 
			                           PlayerState.Run));
	}

	private void HandleInput()
	{
		// F, G, H and J start magnet, bubble, rocket and shield directly from the keyboard.
		if(Input.GetKeyDown(KeyCode.F))
		{
			MagnetMode();
		}
		if(Input.GetKeyDown(KeyCode.G))
		{
			BubbleMode();
		}
		if(Input.GetKeyDown(KeyCode.H))
		{
			RocketMode();
		}
		if(Input.GetKeyDown(KeyCode.J))
		{
			ShieldMode();
		}
		if(Input.GetKeyDown(KeyCode.LeftArrow))
		{
			movableBehaviour.MoveLeft(rotationAngle, false, true);
		}
		if(Input.GetKeyDown(KeyCode.RightArrow))
		{
			movableBehaviour.MoveRight(-rotationAngle, false, true);
		}
		if(Input.GetKeyDown(KeyCode.Space))
		{
			JumpEnd();
		}
	}

	private void SwipeHandler(SwipeGestureRecognizer.Direction direction)
	{
		// Swipe events arrive outside Update, so the input lock is checked here too. Diagonal
		// swipes count as plain left or right, and Up does nothing.
		if(isLock)
		{
			return;
		}
		switch(direction)
		{
			case SwipeGestureRecognizer.Direction.Tap:
				JumpEnd();
				break;
			case SwipeGestureRecognizer.Direction.Up:
			break;
			case SwipeGestureRecognizer.Direction.Left:
				movableBehaviour.MoveLeft(rotationAngle, false, true);
				break;
			case SwipeGestureRecognizer.Direction.Right:
				movableBehaviour.MoveRight(-rotationAngle, false, true);
				break;
			case SwipeGestureRecognizer.Direction.UpLeft:
				movableBehaviour.MoveLeft(rotationAngle, false, true);
				break;
			case SwipeGestureRecognizer.Direction.UpRight:
				movableBehaviour.MoveRight(-rotationAngle, false, true);
				break;
			case SwipeGestureRecognizer.Direction.DownLeft:
				movableBehaviour.MoveLeft(rotationAngle, false, true);
				break;
			case SwipeGestureRecognizer.Direction.DownRight:
				movableBehaviour.MoveRight(-rotationAngle, false, true);
				break;
		}

	}

	/// <summary>
	/// Jumps only from Run and never during rocket or bubble. The landing handler is added to
	/// onMovementEnd and run once by PerformOnMovement, which clears the list; it resets scale and
	/// shadow, drops the magnet's jump flag if that boost is on, and returns to Run. A second jump
	/// queued before PerformOnMovement leaves both handlers in the list.
	/// </summary>
	private void JumpEnd()
	{
		if(Player.Contollers.state.currentState != PlayerState.Run)
			return;
		if(Player.Contollers.boost.currentState == BoostState.OnRocket || 
			Player.Contollers.boost.currentState == BoostState.InBubble)
			return;
		AudioManager.instance.StopRun();
		AudioManager.instance.PlaySound(AudioClips.Jump, false);
		onMovementEnd += (() => 
		{
			charRigidbody.transform.localScale = defaultScale;
			shadow.transform.localPosition = defaultShadowOffset;
			if(Player.Contollers.boost.currentState == BoostState.WithMagnet)
			{
				Player.Contollers.character.GetBoostAnim("magnet").SetBool("isJumping", false);
			}
			animator.SetBool("isJumping", false);
			Player.Contollers.state.SetState(PlayerState.Run);
			AudioManager.instance.PlayRun();
		});
		movableBehaviour.Jump(false, true);
	}
	
	private void MoveByFinger()
	{
		if (Input.touchCount > 0)
		{
			Vector3 touchPosition = new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 0f);
			Vector3 newPosition;
			Vector3 direction;
			Touch touch = Input.GetTouch(0);
			
			if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
			{
				direction = Camera.main.ScreenToWorldPoint(touchPosition);
				Vector3 targetPosition = transform.position;
				targetPosition.x = direction.x;
				newPosition = Vector3.Lerp(transform.position, targetPosition, 0.8f);
				transform.position = newPosition;
			}
		}
	}

	/// <summary>
	/// Switches to Empty with a zero-length expiry; SetState first runs the finish action of
	/// whichever boost was active.
	/// </summary>
	public void CancelCurrentBoost()
	{
		Player.Contollers.boost.SetState(BoostState.Empty, Player.Contollers.boost.PerformTransition(0f, BoostState.Empty));
	}

	public void BubbleMode()
	{
		// Unlike the other boosts, a second bubble while one is active is ignored instead of
		// restarting it.
		if(Player.Contollers.boost.currentState == BoostState.InBubble)
			return;
		
		System.Action godFinish = () => 
		{
			Debug.Log("FINISH BUBBLE");
			GetBoostAnim("godMode").gameObject.GetComponent<Garmerel.Components.Animation.Alpha>().StopPingPong();
			GetBoostAnim("godMode").Play("player1_godMode");
			animator.transform.localScale = new Vector3(1f, 1f, 1f);
			shadow.transform.localPosition = defaultShadowOffset;
			shadow.transform.localScale = defaultShadowScale;
			animator.StopPlayback();
			playerRenderer.sortingLayerID = 1;
			AudioManager.instance.PlayRun();
		};
		System.Action godTimeOut = () => 
		{
			GetBoostAnim("godMode").gameObject.GetComponent<Garmerel.Components.Animation.Alpha>().PingPong();
		};

		// godFinish goes to the expiry and also to SetState, which runs it if another boost
		// replaces the bubble. It undoes the 1.2 scale, shadow shift and sorting layer set below,
		// while godTimeOut pulses the godMode object's alpha shortly before the end.
		Player.Contollers.boost.SetState(BoostState.InBubble, Player.Contollers.boost.PerformTransition(godDuration, 
		                                 BoostState.Empty, godFinish, godTimeOut), godFinish);
		Player.Contollers.ui.DecreaseStamina(0f, Player.Contollers.character.godDuration);
		godModeRenderer.sprite = godModeFirstFrame;
		GetBoostAnim("godMode").gameObject.SetActive(true);
		playerRenderer.sortingLayerID = 7;
		animator.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
		shadow.transform.localPosition -= new Vector3(0f, 0.75f, 0f);
		shadow.transform.localScale += new Vector3(0.4f, 0f, 0f);
		AudioManager.instance.StopRun();
		this.Invoke(0.1f, animator.StartPlayback);
		Debug.Log("START BUBBLE");
	}


	public void RocketMode()
	{
		System.Action finish = () => 
		{
			Debug.Log("FINISH ROCKET");
			AudioManager.instance.PlayRun();
			animator.gameObject.GetComponent<Garmerel.Components.Animation.Alpha>().StopPingPong();
			animator.SetBool("isRocket", false);
			shadow.transform.localPosition =  defaultShadowOffset;
			verticalSpeed = prevVerticalSpeed;
			LevelStatistics.instance.BoostFinish();
		};
		System.Action timeOut = () => 
		{
			animator.gameObject.GetComponent<Garmerel.Components.Animation.Alpha>().PingPong();
		};
		
		Player.Contollers.boost.SetState(BoostState.OnRocket, Player.Contollers.boost.PerformTransition(onRocketDuration,
		                                 BoostState.Empty, finish, timeOut), finish);
		AudioManager.instance.StopRun();
		AudioManager.instance.PlaySound(AudioClips.Rocket, false);
		// The speed before the rocket is saved for finish to restore; SpeedUp adds nothing while
		// OnRocket.
		prevVerticalSpeed = verticalSpeed;
		verticalSpeed = Player.Data.maxSpeed;
		LevelStatistics.instance.BoostPickUp(BoostsID.Rocket);
		shadow.transform.localPosition -= new Vector3(0f, 0.6f, 0f);
		animator.SetBool("isRocket", true);
		Debug.Log("START ROCKET");
	}

	public void MagnetMode()
	{
		System.Action finish = () => 
		{
			Debug.Log("FINISH MAGNET");
			GetBoostAnim("magnet").gameObject.GetComponent<Garmerel.Components.Animation.Alpha>().StopPingPong();
			GetBoostAnim("magnet").gameObject.SetActive(false);
			LevelStatistics.instance.BoostFinish();
		};
		System.Action timeOut = () => 
		{
			GetBoostAnim("magnet").gameObject.GetComponent<Garmerel.Components.Animation.Alpha>().PingPong();
		};
		// Calling this while a magnet is active restarts its timer; SetState drops the old finish
		// action, so the magnet object stays active.
		Player.Contollers.boost.SetState(BoostState.WithMagnet, Player.Contollers.boost.PerformTransition(onMagnetDuration,
		                                                                                              BoostState.Empty, finish, timeOut), finish);
		AudioManager.instance.PlaySound(AudioClips.Magnet, false);
		GetBoostAnim("magnet").gameObject.SetActive(true);
		LevelStatistics.instance.BoostPickUp(BoostsID.Magnet);
		Debug.Log("START MAGNET");
	}

	public void ShieldMode()
	{
		System.Action finish = () => 
		{
			Debug.Log("FINISH SHIELD");
			GetBoostAnim("shield").gameObject.GetComponent<Garmerel.Components.Animation.Alpha>().StopPingPong();
			GetBoostAnim("shield").gameObject.SetActive(false);
			LevelStatistics.instance.BoostFinish();
		};
		System.Action timeOut = () => 
		{
			GetBoostAnim("shield").gameObject.GetComponent<Garmerel.Components.Animation.Alpha>().PingPong();
		};
		
		// Shield works like the magnet: the shield object is shown until finish hides it, and the
		// warning pulses its alpha.
		Player.Contollers.boost.SetState(BoostState.InShield, 
		                                      Player.Contollers.boost.PerformTransition(onShieldDuration, 
		                                                             BoostState.Empty, finish, timeOut), finish);
		GetBoostAnim("shield").gameObject.SetActive(true);
		LevelStatistics.instance.BoostPickUp(BoostsID.Shield);
		Debug.Log("START SHIELD");
	}

	private void CheckMagnetArea()
	{
		if(Player.Contollers.boost.currentState == BoostState.WithMagnet)
		{
			// Each physics step, coins within fieldRadius get a velocity toward the player of
			// distance times rotationAngle. A coin 2 units away moves at 20 and one at the 5-unit
			// edge at 50, so farther coins are pulled faster. Coins need a Rigidbody2D.
			magnetColliders = Physics2D.OverlapCircleAll(transform.position, fieldRadius);
			for (int i = 0; i < magnetColliders.Length; i++)
			{
				if(magnetColliders[i].gameObject.layer == LayerMask.NameToLayer("Coin"))
				{
					Vector2 direction = (transform.position - magnetColliders[i].transform.position).normalized;
					float distance = Vector2.Distance(transform.position, magnetColliders[i].transform.position);
					magnetColliders[i].rigidbody2D.velocity = direction * distance * rotationAngle;
				}
			}
		}
	}

	private void CalculateDistance()
	{
		isFirstCollideDone = true;
		// Distance is measured in cells: each frame adds the height gained since the last frame
		// divided by cellHeight, so climbing 0.5 units with cellHeight 2 adds 0.25.
		distance += (transform.position.y - startPos.y) / Player.Contollers.level.cellHeight;
		startPos = transform.position;
		passDistance = distance;
		if(isFirstCollideDone)
		{
			if(isPepperBuff && distance > 200f)
			{
				isPepperBuff = false;
				CancelCurrentBoost();
			}
			Player.Contollers.ui.SetScore((int)distance);

			// Statistics gain 5 each time the whole distance changes to a multiple of 5; if one
			// frame skips past a multiple, say 4 to 6, that 5 is not counted.
			if((int)distance != lastDistanceChecked)
			{
				lastDistanceChecked = (int)distance;
				if((int)distance % 5 == 0)
				{
					LevelStatistics.instance.distanceInfo.distance += 5;
					LevelStatistics.instance.distanceInfo.withoutCoinsDistance += 5;
					LevelStatistics.instance.distanceInfo.withoutObstacleDistance += 5;
					LevelStatistics.instance.distanceInfo.withoutCabbageDistance += 5;
					LevelStatistics.instance.ReportDistanceQuest();
				}
			}
		}
	}

	public void SetMovementState(MovementState state)
	{
		// The first state set wins for 0.5 seconds, and later calls are ignored until
		// ResetMovementState sets movementState back to Null. prevMoveState keeps the last value.
		if(isSetMovementState)
		{ 
			return;
		}
		movementState = state;
		prevMoveState = state;
		isSetMovementState = true;
		StartCoroutine(ResetMovementState(0.5f));
	}

	private IEnumerator ResetMovementState(float duration, MovementState state = MovementState.Null)
	{
		yield return new WaitForSeconds(duration);
		movementState = state;
		isSetMovementState = false;
	}

	public void PerformOnMovement()
	{
		if(onMovementEnd != null)
		{
			onMovementEnd();
			onMovementEnd = null;
		}
	}
	void OnBubbleFinish()
	{
		Debug.Log("FINISH BUBBLE");
		GetBoostAnim("godMode").gameObject.GetComponent<Garmerel.Components.Animation.Alpha>().StopPingPong();
		GetBoostAnim("godMode").Play("player1_godMode");
		animator.transform.localScale = new Vector3(1f, 1f, 1f);
		shadow.transform.localPosition = defaultShadowOffset;
		shadow.transform.localScale = defaultShadowScale;
		animator.StopPlayback();
		playerRenderer.sortingLayerID = 1;
		AudioManager.instance.PlayRun();
	}

	void OnBubbleTimeOut()
	{
		GetBoostAnim("godMode").gameObject.GetComponent<Garmerel.Components.Animation.Alpha>().PingPong();
	}

	/// <summary>
	/// Searches boosts by GameObject name. With duplicate names the last match wins, and a missing
	/// name returns null, which callers here dereference at once.
	/// </summary>
	public Animator GetBoostAnim(string goName)
	{
		Animator boost = null;
		for (int i = 0; i < boosts.Length; i++)
		{
			if(boosts[i].name == goName)
			{
				boost = boosts[i];
			}
		}
		return boost;
	}
}
