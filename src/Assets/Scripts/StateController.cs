/*
 * Tracks an integer state id and the one before it; PerformTransition is a coroutine that waits
 * duration seconds, then sets the state and runs action.
 */
using UnityEngine;
using System;
using System.Collections;

namespace Garmerel
{
	public class StateController : MonoBehaviour
	{
		// How long before the end of a transition its timeout action runs
		protected const float timeOutBefore = 2f;

		public int currentStateID { get; private set; }
		public int previousStateID { get; private set; }
		// Seconds passed in the running transition
		public float processTime { get; private set; }

		public virtual void SetState(object state)
		{
			previousStateID = currentStateID;
			currentStateID = Convert.ToInt32(state);
		}

		public virtual IEnumerator PerformTransition(float duration, object state, Action action = null, Action timeoutAction = null)
		{
			processTime = 0f;
			while (processTime < duration)
			{
				// Runs once when at most timeOutBefore seconds are left: with duration 5 it fires
				// at processTime 3, and any duration above 0 up to 2 fires it on the first frame.
				if (timeoutAction != null && duration - processTime <= timeOutBefore)
				{
					timeoutAction();
					timeoutAction = null;
				}
				yield return null;
				processTime += Time.deltaTime;
			}
			SetState(state);
			if (action != null)
			{
				action();
			}
		}
	}
}
