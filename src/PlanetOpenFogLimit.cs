/*
 * Shows what opening a fog cell needs. Setting FogID looks up the fog, caches its gold cost and
 * sets CanOpen by comparing the required radar level with the current one. It then shows either
 * the gold price or a "need radar level" note. A locked cell also has its collider disabled.
 * FixedUpdate redraws the price colour only when the player's affordability flips.
 */
using UnityEngine;

public class PlanetOpenFogLimit : MonoBehaviour 
{
	public UISprite Gold;
	public UILabel GoldNum;
	public UILabel Need;
	
	public bool CanOpen;
	
	public int NeedGold;
	
	private WorldFog fogCache; 
	private bool goldEnough;
	
	protected int _fogID;
    public int FogID
    {
        get { return _fogID; }
        set { 
			_fogID = value;
			
			WorldFog fog = WorldPlanetUtil.Instance().GetFog(_fogID);
			fogCache = fog;
			
			NeedGold = fog.gold;
			
			// The fog opens when its radar_level is at most the current radar level; a fog needing
			// 3 with radar 2 stays locked.
			CanOpen = fog.radar_level <= WorldPlanetUtil.Instance().GetRadarLevel();
			
			NGUITools.SetActive(Gold.gameObject, CanOpen);
			NGUITools.SetActive(GoldNum.gameObject, CanOpen);
			NGUITools.SetActive(Need.gameObject, !CanOpen);
			
			if(CanOpen) {
				goldEnough = DataManager.Instance().Player.Gold >= fog.gold; 
				UpdateGoldNumText();
			} else {
				Need.text = string.Format(I2.Loc.ScriptLocalization.Get("WorldPlanet/NeedSaogangLv"), fog.radar_level);
				
				// Disabling the collider stops the locked cell from receiving taps; it is not
				// enabled again here.
				var collider = this.GetComponent<BoxCollider>(); 
				if(collider != null) {
					collider.enabled = false;
				}
			}
		}
    }
	
	void OnTap(TapGesture gesture)
	{
	}
	
	void UpdateGoldNumText()
	{
		GoldNum.text = goldEnough? string.Format(@"[FFFFFF]{0}", NeedGold) : string.Format(@"[FF6060]{0}", NeedGold);
	}
	
	void FixedUpdate()
	{
		// This local shadows the field; the text is rewritten only when the two differ.
		var goldEnough = DataManager.Instance().Player.Gold >= NeedGold;
		if(goldEnough != this.goldEnough) {
			this.goldEnough = goldEnough;
			UpdateGoldNumText();
		}
	}
} 
