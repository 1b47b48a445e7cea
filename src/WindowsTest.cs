/*
 * On start, runs a coroutine that creates a LeftSideWindow through the UIManager singleton, gives
 * it a CommonAnimation as show_animation, shows it, then waits one second.
 */
using UnityEngine;
using System.Collections;

public class WindowsTest : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(Run());
    }
    IEnumerator Run()
    {
        LeftSideWindow w = UIFramework.UIManager.Instance.CreateWindow<LeftSideWindow>();
        w.show_animation = new UIFramework.CommonAnimation();
        w.Show();
        // Nothing follows this wait, so the coroutine just ends one second after Show.
        yield return new WaitForSeconds(1f);
    }
}
