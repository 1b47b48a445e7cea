/*
 * Wires the optional close button so a click hides the first PreWarWindow found in the scene.
 */
using UnityEngine;

public class ClosePrewar : MonoBehaviour {
    public UIButton closeBtn;
	// Use this for initialization
	void Start () {
        if (null != closeBtn)
        {
            EventDelegate.Add(closeBtn.onClick, () =>
            {
                FindObjectOfType<PreWarWindow>().HideWindow();
            });
        }
    }
}
