using System.Collections;
using UnityEngine;

/// <summary>
/// A coroutine that can be stopped, paused and resumed from outside, run on a given behaviour or,
/// for plain classes that cannot start coroutines, on a shared runner kept across scene loads.
/// </summary>
public class Task
{
    private static MonoBehaviour runner;
    private static MonoBehaviour sceneRunner;
    private MonoBehaviour owner;
    private IEnumerator routine;
    private bool running;
    private bool paused;
    private bool stopped;

    public Task(IEnumerator routine) : this(routine, false, true)
    {
    }

    /// <summary>
    /// With killOnLoad the shared runner is made in the current scene and goes with it.
    /// </summary>
    public Task(IEnumerator routine, bool killOnLoad, bool autoStart) : this(Runner(killOnLoad), routine, false, autoStart)
    {
    }

    public Task(MonoBehaviour owner, IEnumerator routine) : this(owner, routine, false, true)
    {
    }

    /// <summary>
    /// The routine runs on owner and stops with it; killOnLoad matters only for the shared runner.
    /// </summary>
    public Task(MonoBehaviour owner, IEnumerator routine, bool killOnLoad, bool autoStart)
    {
        this.owner = owner;
        this.routine = routine;
        if (autoStart)
        {
            Start();
        }
    }

    /// <summary>
    /// True from Start until the routine ends or is stopped; a paused task is still running.
    /// </summary>
    public bool Running
    {
        get { return running; }
    }

    public void Start()
    {
        running = true;
        owner.StartCoroutine(Run());
    }

    public void Stop()
    {
        stopped = true;
        running = false;
    }

    public void Pause()
    {
        paused = true;
    }

    public void Unpause()
    {
        paused = false;
    }

    private IEnumerator Run()
    {
        while (!stopped)
        {
            if (paused)
            {
                yield return null;
            }
            else if (routine.MoveNext())
            {
                yield return routine.Current;
            }
            else
            {
                break;
            }
        }
        running = false;
    }

    private static MonoBehaviour Runner(bool killOnLoad)
    {
        if (killOnLoad)
        {
            if (sceneRunner == null)
            {
                sceneRunner = new GameObject("SceneTaskRunner").AddComponent<TaskRunner>();
            }
            return sceneRunner;
        }
        if (runner == null)
        {
            GameObject go = new GameObject("TaskRunner");
            Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<TaskRunner>();
        }
        return runner;
    }

    private class TaskRunner : MonoBehaviour
    {
    }
}
