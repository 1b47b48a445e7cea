using UnityEngine;

/// <summary>
/// Marker component on the notice mail prefab; it has no behaviour.
/// </summary>
public class MailPersonalItem : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
