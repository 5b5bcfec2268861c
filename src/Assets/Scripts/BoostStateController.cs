/*
 * Holds the player's current boost as a state and runs its expiry and early-warning timers as
 * coroutines. Callers build the expiry with PerformTransition, which starts any warning timer at
 * once because it is not an iterator. They then pass that expiry to SetState with a finish action,
 * and SetState fires the running boost's finish action before starting the next.
 */
using UnityEngine;
using System.Collections;
using Garmerel;

public class BoostStateController : StateController 
{
	private System.Action runtimeAction;
	private System.Action runtimeTimeOutAction;

	private IEnumerator lastTransition;
	private IEnumerator timeOutTransition;

	private float lastDuration;
	private object lastPerformState;

	public BoostState previousState
	{
		get 
		{
			return (BoostState)previousStateID;
		}
	}
	public BoostState currentState
	{
		get
		{
			return (BoostState)currentStateID;
		}
	}
	
	public void SetState(object state, IEnumerator transition, System.Action action = null)
	{
		// Re-entering the same state drops the stored finish action, so a restarted boost does not
		// run its finish effects.
		if(currentStateID == (int)state)
		{
			runtimeAction = null;
		}
		if(currentState != BoostState.Empty)
		{
			if(runtimeAction != null)
			{
				runtimeAction();
				runtimeAction = null;
			}
			StopCoroutine(lastTransition);
		}
		runtimeAction = action;
		base.SetState(state);
		lastTransition = transition;
		StartCoroutine(transition);
	}

	private IEnumerator TimeOut(float time, System.Action action)
	{
		yield return new WaitForSeconds(time);
		if(action != null)
		{
			action();
			timeOutTransition = null;
		}
	}

	public override IEnumerator PerformTransition(float duration, object state, System.Action action = null,
	                                              System.Action timeoutAction = null)
	{
		lastDuration = duration;
		lastPerformState = state;

		// A warning still pending from an earlier boost is stopped and its action run at once; the
		// new one fires timeOutBefore seconds before duration ends.
		if(timeoutAction != null)
		{
			if(timeOutTransition != null)
			{
				StopCoroutine(timeOutTransition);
				runtimeTimeOutAction();
				runtimeTimeOutAction = null;
				timeOutTransition = null;
			}
			runtimeTimeOutAction = timeoutAction;
			float time = duration - timeOutBefore;
			timeOutTransition = TimeOut(time, timeoutAction);
			StartCoroutine(timeOutTransition);
		}
		return base.PerformTransition(duration, state, action);
	}

	public void StopCurrentTransitions()
	{
		if(lastTransition != null)
		{
			StopCoroutine(lastTransition);
		}
		if(timeOutTransition != null)
		{
			StopCoroutine(timeOutTransition);
			timeOutTransition = null;
		}
	}

	public void ResetMainTransition()
	{
		// Restarts the last expiry with its duration reduced by processTime, reusing the stored
		// finish and warning actions.
		float time = lastDuration - processTime;
		StartCoroutine(PerformTransition(time, lastPerformState, runtimeAction, runtimeTimeOutAction));
	}

	// The power-up (bubble) state's efficiency at the user's level of the cabbage boost
	public float GetPowerUpStateBoost()
	{
		return BoostLibrary.instance.GetItem(2).GetEfficiency(UserData.instance.boosts.GetCurrentLevel(2)).efficiency;
	}
}
