/*
 * Returns this object to the scene pool when OnArrive is called.
 */
using UnityEngine;

public class CarrierDestroy : MonoBehaviour {

	public void OnArrive()
	{
		Scene.GetPool().Despawn(transform);
	}
}
