/*
 * Moves a bot one lane left or right by interpolating its x between a recorded start and a target
 * while it keeps its current y, tilting it during the move. MoveLeft and MoveRight choose the
 * target and pass it to MoveHorizontal, which only accepts it when no move is running.
 * CheckLerping advances the move on each call, and nothing moves unless it is called repeatedly.
 */
using UnityEngine;

public class BotMovement : IMovable
{
    float horizSpeed;

    Transform charTransform;
    Rigidbody2D charRigidbody;

    bool isLerping;

    Vector3 prevTargetPos;
    Vector3 currentPlayerPos;
    Vector3 targetPlayerPos;

    float targetAngle;
    float lerpComplete = 0f;


    public BotMovement(Rigidbody2D rigid2D, float horizontalSpeed)
    {
        charRigidbody = rigid2D;
        charTransform = rigid2D.transform;
        horizSpeed = horizontalSpeed;
    }

    public void MoveLeft(float angle = -45f, bool force = false, bool multiListener = false)
    {
        // There is no move when x is already at or below -cellWidth. A forced call cancels the
        // running move and heads back to the position saved by the last unforced call.
        if (charRigidbody.position.x > -Player.Contollers.level.cellWidth)
        {
            var targetPos = new Vector3(charRigidbody.position.x - Player.Contollers.level.cellWidth, charRigidbody.position.y, 0);

            if (force)
            {
                isLerping = false;
                targetPos = prevTargetPos;
            }
            else prevTargetPos = charRigidbody.position;

            MoveHorizontal(targetPos, angle, 100f);
        }
    }

    public void MoveRight(float angle = 45f, bool force = false, bool multiListener = false)
    {
        if (charRigidbody.position.x < Player.Contollers.level.cellWidth)
        {
            var targetPos = new Vector3(charRigidbody.position.x + Player.Contollers.level.cellWidth, charRigidbody.position.y, 0);

            if (force)
            {
                isLerping = false;
                targetPos = prevTargetPos;
            }
            else prevTargetPos = charRigidbody.position;

            MoveHorizontal(targetPos, angle, 100f);
        }
    }

    public void Jump(bool force = false, bool multiListener = false)
    {
	}

    public void MoveHorizontal(Vector3 targetPos, float angle = 0f, float speedFactor = 100f)
    {
        if (!isLerping)
        {
            currentPlayerPos = charRigidbody.position;
            targetPlayerPos = targetPos;
            targetAngle = angle;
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
            // Progress grows by horizSpeed on each call, so a move takes about 1/horizSpeed calls;
            // for example, 0.1 gives 10 calls. Lerp clamps t at 1, so the last step lands exactly
            // on the target.
            lerpComplete += horizSpeed;

            charTransform.position = Vector3.Lerp(new Vector3(currentPlayerPos.x, charRigidbody.position.y, 0f), new Vector3(targetPlayerPos.x, charRigidbody.position.y, 0f), lerpComplete);

            charRigidbody.MoveRotation(targetAngle);
            // The tilt is applied every step and then cleared once progress reaches 90%.
            if (lerpComplete >= 0.9f && targetAngle != 0)
            {
                charRigidbody.MoveRotation(0f);
            }
            if (lerpComplete >= 1f)
            {
                lerpComplete = 0f;
                isLerping = false;
            }
        }
    }
}
