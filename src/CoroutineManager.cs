/*
 * Schedules callbacks through a shared singleton. Each public RunAction variant starts a private
 * coroutine on this component, which waits a number of frames, scaled seconds or real seconds and
 * then invokes the action. Because all of them run on this one object, StopAll cancels every
 * pending action from every caller, and Stop cancels one action by its returned handle.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoroutineManager : SinglentonMonoBehaviour<CoroutineManager>
{
    protected override void Awake() 
    {
        base.Awake();
    }

    protected override void OnDestroy() 
    {
        base.OnDestroy();
    }

    public void StopAll() 
    {
        Debug.LogWarning("StopAllCourutines!!!");

        StopAllCoroutines();
    }

    public void Stop(Coroutine c) 
    {
        StopCoroutine(c);
    }

    public Coroutine RunAction(Action action, long ticks) 
    {
        return StartCoroutine(runAction(action, ticks));
    }

    public Coroutine RunAction(Action action, float timeDelay) 
    {
        return StartCoroutine(runAction(action, timeDelay));
    }

    public Coroutine RunAction(int value, Action<int> action, float timeDelay)
    {
        return StartCoroutine(runAction(value, action, timeDelay));
    }

    public Coroutine RunActionNonDeltaTime(Action action, float timeDelay)
    {
        return StartCoroutine(runActionNonDeltaTime(action, timeDelay));
    }


    /// <summary>
    /// Returns an enumerator rather than starting it, so the caller must pass it to StartCoroutine.
    /// The body runs once per frame while the comparer holds: parameter 0, comparer p &lt; 1 and
    /// increment p + 0.25 call action with 0, 0.25, 0.5 and 0.75 over four frames.
    /// </summary>
    public IEnumerator whileLoop(float parameter, Func<float, bool> comparer, Func<float, float> increment, Action<float> action) 
    {
        while (comparer(parameter)) 
        {
            action?.Invoke(parameter);

            parameter = increment(parameter);

            yield return null;
        }
    }

    /// <summary>
    /// Counts frames. With ticks 3 the action runs after three yields; with ticks 0 or less it runs
    /// at once, inside the StartCoroutine call.
    /// </summary>
    private IEnumerator runAction(Action action, long ticks)
    {
        var i = 0;

        while (i < ticks)
        {
            yield return null;

            i++;
        }

        action?.Invoke();
    }

    private IEnumerator runAction(Action action, float timeDelay)
    {
        // WaitForSeconds follows scaled time, so with Time.timeScale at 0 the action keeps
        // waiting; runActionNonDeltaTime waits in real time instead.
        yield return new WaitForSeconds(timeDelay);

        action?.Invoke();
    }

    private IEnumerator runAction(int value, Action<int> action, float timeDelay)
    {
        yield return new WaitForSeconds(timeDelay);

        action?.Invoke(value);
    }

    private IEnumerator runActionNonDeltaTime(Action action, float timeDelay)
    {
        yield return new WaitForSecondsRealtime(timeDelay);

        action?.Invoke();
    }
}
