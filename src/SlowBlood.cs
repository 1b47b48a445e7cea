/*
 * Makes a trailing slider ease toward its parent slider's value each frame, moving by 3.5 times
 * the frame time.
 */
using UnityEngine;

public class SlowBlood : MonoBehaviour {
	public UISlider parentSlider;
	public UISlider selfSlider;

	void OnEnable () {
		parentSlider = transform.parent.GetComponent<UISlider> ();
		selfSlider = GetComponent<UISlider> ();
	}

	void Update () {

		float temp = parentSlider.value;

		selfSlider.value = Mathf.Lerp (selfSlider.value, temp, Time.deltaTime*3.5f);

	}
}
