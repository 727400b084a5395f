/*
 * Coroutine helpers on MonoBehaviour: one starts a coroutine whose exceptions go to a callback
 * instead of escaping, and the other waits a span of real time.
 */
using UnityEngine;
using System;
using System.Collections;

public static class MonoBehaviorEx
{
    public delegate void OnCoroutineException(Exception e);

    public static Coroutine StartCoroutine(
        this MonoBehaviour obj, IEnumerator coroutine, OnCoroutineException onCoroutineException)
    {
        return obj.StartCoroutine(InnerCoroutine(coroutine, onCoroutineException));
    }

    private static IEnumerator InnerCoroutine(
        IEnumerator coroutine, OnCoroutineException onCoroutineException)
    {
        while (true)
        {
            try
            {
                // Only MoveNext sits inside the try, because C# forbids yield return in a try
                // block that has a catch. An exception goes to the callback, or is dropped when
                // the callback is null, and the loop then yields Current and steps again.
                if (!coroutine.MoveNext())
                    yield break;
            }
            catch (Exception e)
            {
                if (onCoroutineException != null)
                    onCoroutineException(e);
            }

            yield return coroutine.Current;
        }
    }

    public static Coroutine WaitForRealSeconds(this MonoBehaviour obj, float seconds)
    {
        return obj.StartCoroutine(WaitForRealSecondsImpl(seconds));
    }

    private static IEnumerator WaitForRealSecondsImpl(float seconds)
    {
        // Uses realtimeSinceStartup, so the wait ignores Time.timeScale and still ends while the
        // game is paused; it checks once per frame.
        float finishTime = Time.realtimeSinceStartup + seconds;
        while (Time.realtimeSinceStartup < finishTime)
            yield return null;
    }
}
