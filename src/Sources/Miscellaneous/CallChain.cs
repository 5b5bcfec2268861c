/*
 * Runs queued actions one at a time, and each action must call ChainComplete exactly once to
 * advance to the next. After the last action the list is cleared, the counter reset and the
 * completion callback invoked once.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CallChain
{
	private int completeChains = 0;
	private Action completeCallback;
	private List<Action> list = new List<Action>();

	public CallChain( Action completeCallback = null )
	{
		this.completeCallback = completeCallback;
	}

	public void AddChain( Action action )
	{
		list.Add( action );
	}

	public void Start()
	{
		StartNextChain();
	}

	public void ChainComplete()
	{
		completeChains++;
		StartNextChain();
	}

	private void StartNextChain()
	{
		// completeChains doubles as the index of the next action. An extra ChainComplete skips an
		// action, a missing one stalls the chain, and an empty list completes as soon as Start is
		// called.
		if( list.Count > completeChains ) {
			list[completeChains]();
		}
		else {
			list.Clear();
			completeChains = 0;

			if(completeCallback != null) {
				completeCallback();
			}

			completeCallback = null;
		}
	}
}
