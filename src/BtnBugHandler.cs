/*
 * Bug-report button. A click starts a full-screen capture through BBBug, and a coroutine waits
 * each frame until the screenshot exists. It then loads the panel prefab and parents it under the
 * UI camera for the prefab's layer, with an identity local transform.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BtnBugHandler : MonoBehaviour
{
    private GameObject panel;

	public string url = "Prefab/UI/UIBug/UIBugPanel.prefab";

    void Awake()
    {
        UIEventListener.Get(gameObject).onClick += OnClickHandler;
    }

    void OnClickHandler(GameObject sender)
    {
        BBBug.CapScreen(new Rect (0, 0, Screen.width, Screen.height));
        StartCoroutine(Open());
    }

    System.Collections.IEnumerator Open()
    {
        // CapScreen assigns the texture only at the end of a frame, so at least one frame passes
        // here.
        while (BBBug.screenShot == null)
        {
            yield return null;
        }

        Asset.Load(url, delegate (UnityEngine.Object obj) 
        {
            GameObject go = obj as GameObject;
            // If no UI camera renders the prefab's layer, no panel is created.
            UICamera cam = UICamera.FindCameraForLayer(go.layer);
            if (null != cam)
            {
                panel = Instantiate(go) as GameObject;
                if (panel != null)
                {
                    Transform transform = panel.transform;
                    transform.parent = cam.transform;
                    transform.localPosition = Vector3.zero;
                    transform.localRotation = Quaternion.identity;
                    transform.localScale = Vector3.one;
                }
            }
        });
    }
}
