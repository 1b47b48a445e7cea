/*
 * Each LateUpdate keeps go active exactly when TouchesHandler.enablePanel is true.
 */
using UnityEngine;

public class SetOpMoved : MonoBehaviour
{
	public GameObject go;
	
	void LateUpdate() {
		if(NGUITools.GetActive(go) != TouchesHandler.enablePanel)
			NGUITools.SetActive(go, TouchesHandler.enablePanel);
	}
}
