/*
 * Holds five button references and a save flag; Start is empty.
 */
using UnityEngine;

public class WorldPlanetEditor : MonoBehaviour
{
	public UIButton btnLoad;
	public UIButton btnSave;
	public UIButton btnCloud;
	public UIButton btnLevel;
	public UIButton btnAdd;
	private bool saveCloud;
	
	void Start()
	{
	}

}
