/*
 * Adds a HighlightableObject on Awake, then each frame maps Tab, Q and Z presses to its switch,
 * immediate switch and off calls before running the overridable AfterUpdate hook.
 */
using UnityEngine;

public class HighlightingController : MonoBehaviour {
    protected HighlightableObject ho;

    void Awake()
    {
        ho = gameObject.AddComponent<HighlightableObject>();
    }
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Tab))
            ho.ConstantSwitch();
        else if (Input.GetKeyDown(KeyCode.Q))
            ho.ConstantSwitchImmediate();
        if (Input.GetKeyDown(KeyCode.Z))
            ho.Off();

        AfterUpdate();
	}

      protected virtual void AfterUpdate()
    {
    }
}
