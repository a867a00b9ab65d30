/*
 * Runs Unity coroutines on this MonoBehaviour in several ways. Keyed "singleton" coroutines are
 * stored in coroutinesList, so starting a key stops the coroutine already running under it. Other
 * helpers start a coroutine without tracking it, call back after a real-time delay, the next frame
 * or the next physics step, or wrap a started coroutine in an IDisposable that stops it. A keyed
 * entry stays in the dictionary after its coroutine ends on its own, and is removed only by a stop
 * or a restart.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityHelpers {
	public class CoroutinesController : MonoBehaviour {
		public void StartSingletonCoroutine(string coroutineKey, System.Collections.IEnumerator coroutineMethod) {
			// Stopping first removes any existing entry, so the Add below cannot throw on a
			// duplicate key.
			StopSingletonCoroutine(coroutineKey);

			coroutinesList.Add(coroutineKey, StartCoroutine(coroutineMethod));
		}

		public Coroutine StartAndGetSingletonCoroutine(string coroutineKey, System.Collections.IEnumerator coroutineMethod) {
			StopSingletonCoroutine(coroutineKey);

			Coroutine newCoroutine = StartCoroutine(coroutineMethod);
			coroutinesList.Add(coroutineKey, newCoroutine);
			return newCoroutine;
		}

		public void StopSingletonCoroutine(string coroutineKey) {
			if (!coroutinesList.ContainsKey(coroutineKey)) {
				return;
			}
			// A stored null is skipped, but its key is still removed.
			if (coroutinesList[coroutineKey] != null) {
				StopCoroutine(coroutinesList[coroutineKey]);
			}
			coroutinesList.Remove(coroutineKey);
		}

		public void StartSimpleCoroutine(System.Collections.IEnumerator coroutineMethod) {
			StartCoroutine(coroutineMethod);
		}

		public void StartSimpleTimeOffsetCoroutine(System.Action finishMethod, float delay) {
			StartCoroutine(SimpleTimeOffsetCoroutine(finishMethod, delay));
		}

		public void StartSimpleTimeOffsetCoroutine(System.Action<bool, bool> finishMethod, float delay, bool param1, bool param2) {
			StartCoroutine(SimpleTimeOffsetCoroutine(finishMethod, delay, param1, param2));
		}

		private System.Collections.IEnumerator SimpleTimeOffsetCoroutine(System.Action<bool, bool> finishMethod, float delay, bool param1, bool param2) {
			// WaitForSecondsRealtime counts unscaled time, so the delay is not stretched or paused
			// by Time.timeScale.
			yield return new WaitForSecondsRealtime(delay);
			finishMethod(param1, param2);
		}

		private System.Collections.IEnumerator SimpleTimeOffsetCoroutine(System.Action finishMethod, float delay) {
			yield return new WaitForSecondsRealtime(delay);
			finishMethod();
		}

		public void WaitForYield(System.Action finishMethod) {
			StartCoroutine(SimpleYieldCoroutine(finishMethod));
		}

		private System.Collections.IEnumerator SimpleYieldCoroutine(System.Action finishMethod) {
			// Yielding null resumes on the next frame.
			yield return null;
			finishMethod();
		}

		public void WaitForFixedYield(System.Action finishMethod) {
			StartCoroutine(FixedYieldCoroutine(finishMethod));
		}

		private System.Collections.IEnumerator FixedYieldCoroutine(System.Action finishMethod) {
			// Resumes after the next physics step.
			yield return new WaitForFixedUpdate();
			finishMethod();
		}

		public System.IDisposable StartDisposableCoroutine(System.Collections.IEnumerator coroutineMethod) {
			// Disposing the returned object calls StopCoroutine on this behaviour for the started
			// coroutine.
			return new CoroutinesDisposabler(StartCoroutine(coroutineMethod), this);
		}

		/// <summary>
		/// Maps each singleton key to its running coroutine.
		/// </summary>
		private Dictionary<string, Coroutine> coroutinesList = new Dictionary<string, Coroutine>();

		private class CoroutinesDisposabler : SimpleDisposable {
			public CoroutinesDisposabler(Coroutine coroutine, MonoBehaviour monoBeh) : base(() => { monoBeh.StopCoroutine(coroutine); }) {
			}
		}
	}
}
