/*
 * Keeps the player's state on top of StateController: once in Die, SetState ignores every request
 * until Reset arms a one-shot flag, and each accepted change is reported to onStateChange.
 */
using UnityEngine;
using Garmerel;

public class PlayerStateController : StateController 
{
	public delegate void StateChange(PlayerState state);
	public StateChange onStateChange;

	private bool resetFlag = false;

	public PlayerState previousState
	{
		get 
		{
			return (PlayerState)previousStateID;
		}
	}
	public PlayerState currentState
	{
		get
		{
			return (PlayerState)currentStateID;
		}
		private set 
		{
		}
	}

	public override void SetState (object state)
	{
		if(currentState == PlayerState.Die && !resetFlag)
		{
			currentState = PlayerState.Die;
			return;
		}
		resetFlag = false;
		base.SetState(state);
		if(onStateChange != null)
		{
			onStateChange((PlayerState)state);
		}
	}

	public void Reset()
	{
		resetFlag = true;
	}
}
