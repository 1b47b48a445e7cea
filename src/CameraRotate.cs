/*
 * Each physics step while open_rotate is set, turns the view controller's target to face
 * restrictCenter and then orbits it around that point about the world up axis. rotate_speed is
 * clamped to ±5 degrees per step first.
 */
using UnityEngine;

public class CameraRotate : MonoBehaviour {

	public bool open_rotate = false;

	public ViewController view_controller;
	public float rotate_speed=1f;
	void Awake(){
		if( view_controller == null ){
			view_controller = this.GetComponent<ViewController>();
		}
	}
	void FixedUpdate(){
		rotate_speed  = Mathf.Clamp( rotate_speed , -5f , 5f);
		if( view_controller!=null && open_rotate ){
			view_controller.target.LookAt( view_controller.restrictCenter);
			view_controller.target.RotateAround( view_controller.restrictCenter , Vector3.up , rotate_speed );
		}
	}
}
