/*
 * Holds two NGUI slider references; its Start and Update are empty.
 */
using UnityEngine;

public class FastBlood : MonoBehaviour {
    public UISlider selfSlider;
    public UISlider childSlider;
    void Start () {
	
	}
	
	void Update () {
	
	}
}
