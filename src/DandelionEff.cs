/*
 * When bValidTicktime is set, hides objSub, then flips between fading in and fading out every
 * repeatingTime seconds after delayTime. Update moves the particle emission rate by 5 per frame
 * toward 100 or 0.
 */
using UnityEngine;

public class DandelionEff : MonoBehaviour {
	public bool bValidTicktime;
	public GameObject objSub;

	public float delayTime = 5f;
	public float repeatingTime = 10f;

	private bool bFadeIn;
	private bool bFadeOut;

	void Start() {
		if (bValidTicktime) {
			objSub.SetActive(false);
			InvokeRepeating("Do", delayTime, repeatingTime);
		}
	}
	
	private void Do()
	{
		// The first call sets bFadeIn, since both flags start false. Emission restarts at 0 for a
		// fade-in and at 100 for a fade-out, so a full fade takes 20 frames.
		if (bFadeIn) {
			bFadeIn = false; bFadeOut = true;
		}
		else {
			bFadeIn = true; bFadeOut = false;
		}

		objSub.SetActive(true);
		objSub.GetComponent<ParticleSystem>().emissionRate = (bFadeIn ? 0 : 100);
	}

	void Update() {
		if (bFadeIn) {
			FadeInUpdate();
		}
		else if (bFadeOut) {
			FadeOutUpdate();
		}
	}

	private void FadeInUpdate()
	{
		if (objSub.GetComponent<ParticleSystem>().emissionRate < 100) {
			objSub.GetComponent<ParticleSystem>().emissionRate += 5;
		}
	}

	private void FadeOutUpdate()
	{
		if (objSub.GetComponent<ParticleSystem>().emissionRate > 0) {
			objSub.GetComponent<ParticleSystem>().emissionRate -= 5;
		}
	}
}
