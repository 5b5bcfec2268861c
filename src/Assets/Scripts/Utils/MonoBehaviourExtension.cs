/*
 * Runs an action after a delay in seconds, on a coroutine started on the given behaviour, so the
 * action is dropped if that behaviour's coroutines stop first.
 */
using System;
using System.Collections;
using UnityEngine;

public static class MonoBehaviourExtension
{
	public static void Invoke(this MonoBehaviour behaviour, float delay, Action action)
	{
		behaviour.StartCoroutine(InvokeAfter(delay, action));
	}

	public static void Invoke<T>(this MonoBehaviour behaviour, float delay, Action<T> action, T argument)
	{
		// The argument is captured when Invoke is called, not when the action runs.
		behaviour.StartCoroutine(InvokeAfter(delay, () => action(argument)));
	}

	private static IEnumerator InvokeAfter(float delay, Action action)
	{
		// WaitForSeconds uses scaled time, so a time scale of zero holds the action back.
		yield return new WaitForSeconds(delay);
		action();
	}
}
