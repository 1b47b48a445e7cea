/*
 * Spawns carrier visuals for gold, wood and stone producers whose stock has passed the notify
 * threshold. Every updateFrequency seconds the scan walks DataManager's cars. The first notifying
 * entry whose type flag is still false spawns that carrier from the pool with OnEnter and ends the
 * pass. On later passes, a null carrier reference for a flagged type is respawned straight into
 * its arrived state. The per-type flags are static, so all instances share them until Reset clears
 * them.
 */
using UnityEngine;

public class ProductCarriers : MonoBehaviour {
	static protected bool bCreateCarGold = false;
	static protected bool bCreateCarWood = false;
	static protected bool bCreateCarStone = false;
	private Transform gold;
	private Transform wood;
	private Transform stone;
	protected float mNextUpdate = 0;
	public float updateFrequency = 2.5f;
    
    private void FixedUpdate()
    {
		// Comparing against the next scheduled time makes the scan run at most once per
		// updateFrequency seconds instead of every physics step.
		if (mNextUpdate < Time.time) {
			mNextUpdate = Time.time + updateFrequency;
			UpdateProduceCar ();
		}
	}

	public static void Reset()
	{
		bCreateCarGold = false;
		bCreateCarWood = false;
		bCreateCarStone = false;
	}
	
	private void UpdateProduceCar()
	{

		for (int i = 0; i < DataManager.Instance().cars.Count; ++i) {
			ProduceInfo produce = DataManager.Instance().cars[i];
			if (produce.needNotify ()) {

				if (produce.Produce_type == resource_type.GOLD) {
					if(!bCreateCarGold)
					{
						bCreateCarGold = true;
						
						gold = Scene.GetPool().Spawn("CarForwardGold");
						gold.GetComponent<CarrierProduct>().OnEnter();
						// Returning here allows one OnEnter spawn per pass, so any other type
						// waiting for its entry carrier gets it on a later pass.
						return;
					}
					
					// With the shared flag already set, a null reference here spawns the carrier
					// via OnArrive instead of replaying its entry.
					if(gold == null)
					{
						gold = Scene.GetPool().Spawn("CarForwardGold");
						gold.GetComponent<CarrierProduct>().OnArrive();
					}
				}
			
				if(produce.Produce_type == resource_type.WOOD)
				{
					if(!bCreateCarWood)
					{
						bCreateCarWood = true;
						
						wood = Scene.GetPool().Spawn("CarForwardWood");
						wood.GetComponent<CarrierProduct>().OnEnter();
						return;
					}
					
					if(wood == null)
					{
						wood = Scene.GetPool().Spawn("CarForwardWood");
						wood.GetComponent<CarrierProduct>().OnArrive();
					}
				}
				
				if(produce.Produce_type == resource_type.STONE)
				{
					if(!bCreateCarStone)
					{
						bCreateCarStone = true;
						
						stone = Scene.GetPool().Spawn("CarForwardStone");
						stone.GetComponent<CarrierProduct>().OnEnter();
						return;
					}
					
					if(stone == null)
					{
						stone = Scene.GetPool().Spawn("CarForwardStone");
						stone.GetComponent<CarrierProduct>().OnArrive();
					}
				}
			}
		}
	}
}
