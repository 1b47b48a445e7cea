/*
 * Sets the child particle system's emission rate once at startup.
 */
using UnityEngine;

public class GlowwormEff : MonoBehaviour {
	public GameObject objSub;
	public float emissionRate = 10;

	void Start() {
		objSub.GetComponent<ParticleSystem>().emissionRate = emissionRate;
	}
}
