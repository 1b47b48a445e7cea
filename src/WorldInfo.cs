using UnityEngine;

public class WorldInfo : MonoBehaviour
{
	/// <summary>
	/// Label that shows the world map's info tip text.
	/// </summary>
	public UILabel   Tip;

	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{

	}
}
