/*
 * Adds a click handler to the button that calls WorldSceneHandler.Run with false.
 */
using UnityEngine;

public class GotoWorld : MonoBehaviour {

	public UIButton gotoWorld;
	// Use this for initialization
	void Start () {
		EventDelegate.Add( gotoWorld.onClick , ()=>{WorldSceneHandler.Run(false);} );
	}
}
