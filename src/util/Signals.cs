using System;
using System.Collections;
using UnityEngine;

/// <summary>A cancel flag for coroutines and worker threads: cancelled by Cancel, by its parent, or once its condition is true.</summary>
public sealed class CancellableSignal
{
	readonly Func<bool> condition;
	readonly CancellableSignal parent;
	readonly int checkInterval;
	int checks;
	volatile bool canceled;

	// condition: Cancels the signal once it returns true; null means only Cancel ends it. parent: A cancelled
	// parent cancels this signal too. checkInterval: The condition is asked on every checkInterval-th
	// IsCanceled (1 = every time).
	public CancellableSignal(Func<bool> condition = null, CancellableSignal parent = null, int checkInterval = 1)
	{
		this.condition = condition;
		this.parent = parent;
		this.checkInterval = Math.Max(1, checkInterval);
	}

	public static void Cancel(CancellableSignal signal)
	{
		if (signal != null) signal.canceled = true;
	}

	// A null signal never counts as cancelled. Once cancelled, a signal stays cancelled.
	public static bool IsCanceled(CancellableSignal signal)
	{
		if (signal == null) return false;
		if (!signal.canceled && (IsCanceled(signal.parent)
			|| (signal.condition != null && ++signal.checks % signal.checkInterval == 0 && signal.condition())))
			signal.canceled = true;
		return signal.canceled;
	}
}

/// <summary>A view that can report whether its loading or animation is done.</summary>
public interface IWaitable
{
	bool IsDone { get; }
}

/// <summary>Runs coroutines on one long-lived engine object, so they outlive scene changes.</summary>
public static class CoroutineTaskManager
{
	sealed class Runner : MonoBehaviour { }

	static Runner runner;

	static Runner Host
	{
		get
		{
			if (!runner)
			{
				var go = new GameObject("CoroutineTaskManager");
				UnityEngine.Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<Runner>();
			}
			return runner;
		}
	}

	public static Coroutine AddTask(IEnumerator task)
	{
		return Host.StartCoroutine(task);
	}

	public static void RemoveTask(Coroutine task)
	{
		if (task != null && runner) runner.StopCoroutine(task);
	}
}
