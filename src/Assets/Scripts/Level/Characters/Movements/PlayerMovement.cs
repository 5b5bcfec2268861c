/*
 * Moves the player between lanes and through jumps by interpolating the rigidbody's transform from
 * a recorded start to a target on both axes. MoveLeft, MoveRight and Jump compute the target and
 * can restart or reverse the running move. They pass the target to MoveHorizontal, which starts a
 * move only when none is running. CheckLerping advances the move on each call, scales the sprite
 * and shifts the shadow during jumps, and calls PerformOnMovement at the end. Lateral targets
 * chain from the last target rather than from the current position.
 */
using UnityEngine;

public class PlayerMovement : IMovable
{
    Transform charTransform;
    Rigidbody2D charRigidbody;

    bool isLerping;

    Vector3 prevTargetPos;
    Vector3 currentPlayerPos;
    Vector3 targetPlayerPos;

    float targetAngle;
    float lerpComplete = 0f;
    /// <summary>
    /// Set when a multiListener lane change happens mid-jump; it blocks further unforced lateral
    /// moves until the running move completes.
    /// </summary>
    bool hasMoveInJump;

    /// <summary>
    /// The divisor for per-call progress, stored by MoveHorizontal; a larger value makes the move
    /// slower.
    /// </summary>
    float speedFactor = 100f;

    Vector3 jumpDeltaScale = new Vector3(0.015f, 0.015f, 0.015f);
    Vector3 shadowOffset = new Vector3(0f, 0.025f, 0f);

    public PlayerMovement(Rigidbody2D rigid2D)
    {
        charRigidbody = rigid2D;
        charTransform = rigid2D.transform;
    }

    public void MoveLeft(float angle, bool force = false, bool multiListener = false)
    {
        if (hasMoveInJump && !force)
            return;

        // Repeating the current direction drops the multiListener snap and abandons the running
        // move, so the new move starts from the current position.
        if (Player.Contollers.character.movementState == MovementState.Left)
        {
            multiListener = false;

            lerpComplete = 0f;
            isLerping = false;
        }

        if (Player.Contollers.state.currentState != PlayerState.Jump)
        {
            Player.Contollers.character.SetMovementState(MovementState.Left);
        }

        if (charRigidbody.position.x > -Player.Contollers.level.cellWidth)
        {
            // Target x steps one cellWidth from the previous target and is clamped at leftCell,
            // while y advances one cellHeight. For example, with cellWidth 1 and leftCell -1, a
            // previous target of 0 gives -1, and -1 gives max(-2, -1) = -1.
            var targetPos = new Vector3(Mathf.Max(targetPlayerPos.x - Player.Contollers.level.cellWidth, Player.Contollers.level.leftCell), charRigidbody.position.y + Player.Contollers.level.cellHeight, 0);
            // With multiListener, the target snaps to the next lane by current x instead: from
            // (middleCell, rightCell] to middleCell, and from (leftCell, middleCell] to leftCell.
            // The move is then restarted.
            if (multiListener)
            {
                if (charRigidbody.position.x <= Player.Contollers.level.rightCell && charRigidbody.position.x > Player.Contollers.level.middleCell)
                {
                    targetPos = new Vector3(Player.Contollers.level.middleCell, charRigidbody.position.y + Player.Contollers.level.cellHeight, 0);
                } 
                else if (charRigidbody.position.x > Player.Contollers.level.leftCell && charRigidbody.position.x <= Player.Contollers.level.middleCell)
                {
                    targetPos = new Vector3(Player.Contollers.level.leftCell, charRigidbody.position.y + Player.Contollers.level.cellHeight, 0);
                }
                
                if(Player.Contollers.state.currentState == PlayerState.Jump)
                {
                    hasMoveInJump = true;
                }

                lerpComplete = 0f;
                isLerping = false;
            }

            // A forced call reverses to the x saved by the last unforced call, moving only half a
            // cell forward. Unforced calls record the current position for that purpose.
            if (force)
            {
                isLerping = false;
                targetPos = new Vector3(prevTargetPos.x, charRigidbody.transform.position.y + Player.Contollers.level.cellHeight / 2, charRigidbody.transform.position.z);
            }
            else prevTargetPos = charRigidbody.position;

            MoveHorizontal(targetPos, angle, 100f);
        }
    }

    public void MoveRight(float angle, bool force = false, bool multiListener = false)
    {
        if (hasMoveInJump && !force)
            return;

        if (Player.Contollers.character.movementState == MovementState.Right)
        {
            multiListener = false;

            lerpComplete = 0f;
            isLerping = false;
        }

        if (Player.Contollers.state.currentState != PlayerState.Jump)
        {
			Player.Contollers.character.SetMovementState(MovementState.Right);
        }
        
        if (charRigidbody.position.x < Player.Contollers.level.cellWidth)
        {
            // Mirrors MoveLeft: the target is clamped at rightCell, and the multiListener ranges
            // are [leftCell, middleCell) to middleCell and [middleCell, rightCell) to rightCell.
            var targetPos = new Vector3(Mathf.Min(targetPlayerPos.x + Player.Contollers.level.cellWidth, Player.Contollers.level.rightCell), charRigidbody.position.y + Player.Contollers.level.cellHeight, 0);
            if (multiListener)
            {

                if (charRigidbody.position.x >= Player.Contollers.level.leftCell && charRigidbody.position.x < Player.Contollers.level.middleCell)
                {
                    targetPos = new Vector3(Player.Contollers.level.middleCell, charRigidbody.position.y + Player.Contollers.level.cellHeight, 0);
                }
                else if (charRigidbody.position.x < Player.Contollers.level.rightCell && charRigidbody.position.x >= Player.Contollers.level.middleCell)
                {
                    targetPos = new Vector3(Player.Contollers.level.rightCell, charRigidbody.position.y + Player.Contollers.level.cellHeight, 0);
                }

                if (Player.Contollers.state.currentState == PlayerState.Jump)
                {
                    hasMoveInJump = true;
                }

                lerpComplete = 0f;
                isLerping = false;
            }

            if (force)
            {
                isLerping = false;
                isLerping = false;
                targetPos = new Vector3(prevTargetPos.x, charRigidbody.transform.position.y + Player.Contollers.level.cellHeight / 2, charRigidbody.transform.position.z);
            }
            else prevTargetPos = charRigidbody.position;

            MoveHorizontal(targetPos, angle, 100f);
        }
    }

    public void Jump(bool force = false, bool multiListener = false)
    {
        // A jump stops the run sound and sets the jump animation, and also the magnet overlay
        // animation while that boost is active.
        Player.Contollers.state.SetState(PlayerState.Jump);
		Player.Contollers.character.animator.SetBool("isJumping", true);
        AudioManager.instance.StopRun();

        if(Player.Contollers.boost.currentState == BoostState.WithMagnet)
        {
            Player.Contollers.character.GetBoostAnim("magnet").SetBool("isJumping", true);
        }

		// A jump keeps the last target lane and rises 1.9 cells; for example, with cellHeight 1, a
		// jump from y 3 aims at y 4.9.
		var targetPos = new Vector3(targetPlayerPos.x, charRigidbody.position.y + Player.Contollers.level.cellHeight * 1.9f, 0); 
		if (multiListener)
        {
            targetPos = new Vector3(targetPlayerPos.x, charRigidbody.position.y + Player.Contollers.level.cellHeight * 1.9f, 0);

			lerpComplete = 0f;
			isLerping = false;
        }

		if (force)
		{
			isLerping = false;
            targetPos = prevTargetPos;            
		}
        else prevTargetPos = charRigidbody.position;

        // A speedFactor of 250 makes a jump slower than a lane change, which uses 100.
        MoveHorizontal(targetPos, 0f, 250f);
    }

    public void MoveHorizontal(Vector3 targetPos, float angle = 0f, float speedFactor = 100f)
    {
        // Calls made while a move is running are ignored, which is why callers clear isLerping
        // first when they want to restart.
        if (!isLerping)
        {
            currentPlayerPos = charRigidbody.position;
            targetPlayerPos = targetPos;
            targetAngle = angle;
            this.speedFactor = speedFactor;
            StartLerping();
        }
    }

    void StartLerping()
    {
        isLerping = true;
    }

    public void CheckLerping()
    {
        if (isLerping)
        {

            // During a jump, while the move is under half done, the sprite grows and the shadow
            // drops; after that, both reverse.
            if (Player.Contollers.state.currentState == PlayerState.Jump)
            {
                if (lerpComplete < 0.5f)
                {
                    charRigidbody.transform.localScale += jumpDeltaScale;
                    Player.Contollers.character.shadow.transform.localPosition -= shadowOffset;
                }
                else
                {
                    charRigidbody.transform.localScale -= jumpDeltaScale;
                    Player.Contollers.character.shadow.transform.localPosition += shadowOffset;
                }
            }

            // Per-call progress is verticalSpeed / speedFactor. For example, verticalSpeed 10
            // gives 0.1 (10 calls) for a lane change and 0.04 (25 calls) for a jump.
            lerpComplete += Player.Contollers.character.verticalSpeed / speedFactor;

            charTransform.position = Vector3.Lerp(new Vector3(currentPlayerPos.x, currentPlayerPos.y, 0f), 
                new Vector3(targetPlayerPos.x, targetPlayerPos.y, 0f), lerpComplete);

            charRigidbody.MoveRotation(targetAngle);
            if (lerpComplete >= 0.9f && targetAngle != 0)
            {
                charRigidbody.MoveRotation(0f);
            }
            // Completing a move clears hasMoveInJump and notifies the character through
            // PerformOnMovement.
            if (lerpComplete >= 1f)
            {
                lerpComplete = 0f;
                isLerping = false;
                hasMoveInJump = false;
				Player.Contollers.character.PerformOnMovement();
            }
        }
    }
}
