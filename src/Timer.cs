/*
 * Runs a delegate after a delay in seconds via a coroutine on the given MonoBehaviour, so the task
 * is dropped if that object is deactivated or destroyed first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Timer
{
    public delegate void Task();
    private static MonoBehaviour behaviour;

    public static void Schedule(MonoBehaviour _behaviour, float delay, Task task)
    {
        behaviour = _behaviour;
        _ = behaviour.StartCoroutine(DoTask(task, delay));
    }

    static IEnumerator DoTask(Task task, float delay)
    {
        yield return new WaitForSeconds(delay);
        task();
    }
}
