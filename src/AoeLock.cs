/*
 * Pulses a renderer's material alpha between 0 and 1 by speed each frame for during seconds after
 * its first update, then stops changing it. OnDespawned resets the timer and restores full
 * opacity.
 */
using UnityEngine;

public class AoeLock : MonoBehaviour
{
	protected float alpha;
	protected Renderer _render;
	
	protected bool inc;
	public float during = 0.6f;
	public float speed = 0.3f;
	protected float stime;
	
	protected Color cl = Color.red;

	
	void Awake()
	{
		_render = GetComponent<Renderer>();
		cl = renderer.material.color;
	}
	void Update () 
	{
		if(_render==null) return;
		
		// A zero stime means not started, so the first update records the start time.
		if(stime == 0f) stime = Time.time;
		if(Time.time - stime >= during) return;
		
		if(inc){
			cl.a += speed;
			if(cl.a >= 1f){
				cl.a = 1.0f;
				inc = false;}
		}
		else{
			cl.a -= speed;
			if(cl.a <= 0f){
				cl.a = 0f;
				inc = true;}
		}
		
		renderer.material.color = cl;
	}

	void OnDespawned()
	{
		inc = false;
		stime = 0f;
		if(_render != null){
			cl.a = 1.0f;
			_render.material.color = cl;
		}
	}
}
