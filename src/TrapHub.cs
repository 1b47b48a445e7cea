/*
 * Component with empty Start and Update; it does nothing at runtime.
 */
using HoneyComb;
using UnityEngine;

public class TrapHub : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
