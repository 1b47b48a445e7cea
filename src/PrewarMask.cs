/*
 * Anchors this widget's four edges to its NGUI root, with zero offsets, each time it is enabled.
 */
using UnityEngine;

public class PrewarMask : MonoBehaviour {

    UIWidget mask;

	void OnEnable()
    {
        mask = GetComponent<UIWidget>();
        mask.SetAnchor(NGUITools.GetRoot(gameObject), 0, 0, 0, 0);
    }
}
