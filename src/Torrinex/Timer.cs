/*
 * Runs an action once, after a delay, as a coroutine on the given MonoBehaviour.
 * RetriggerableDelayAction stops the earlier coroutine handle before starting a new one, so only
 * the latest delay fires. DelayAction is the one-shot form that passes no handle.
 */
using System.Collections;
using UnityEngine;

namespace Torrinex
{
    public static class Timer
    {
        public static Coroutine RetriggerableDelayAction(MonoBehaviour monoBehaviour, System.Action action, float time, Coroutine coroutine)
        {
            // The caller must keep the returned handle and pass it back here so the pending action
            // can be cancelled.
            if (coroutine != null)
                monoBehaviour.StopCoroutine(coroutine);

            coroutine = monoBehaviour.StartCoroutine(DelayActionRoutine(action, time));
            return coroutine;
        }

        public static void CancelDelay(MonoBehaviour monoBehaviour, Coroutine coroutine)
        {
            monoBehaviour.StopCoroutine(coroutine);
        }

        public static Coroutine DelayAction(MonoBehaviour monoBehaviour, System.Action action, float time)
        {
            return RetriggerableDelayAction(monoBehaviour, action, time, null);
        }

        private static IEnumerator DelayActionRoutine(System.Action action, float time)
        {
            yield return new WaitForSeconds(time);
            action.Invoke();
        }
    }
}
