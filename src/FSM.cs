using UnityEngine;

/// <summary>
/// Base of the per-object state drivers: Initialize once on Start, FSMUpdate every frame.
/// </summary>
public class FSM : MonoBehaviour
{
    protected virtual void Initialize()
    {
    }

    protected virtual void FSMUpdate()
    {
    }

    void Start()
    {
        Initialize();
    }

    void Update()
    {
        FSMUpdate();
    }
}
