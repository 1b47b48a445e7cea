/*
 * Raises this object's UIPanel to depth 20 on Awake.
 */
using UnityEngine;

public class ProductPanel : MonoBehaviour {

	public ProductPanel()
	{
	}
	
	void Awake()
	{
		UIPanel panel = GetComponent<UIPanel>();
		panel.depth = 20;
	}
	
	
}
