/*
 * Shows or hides the change sprite from the data's pvpCanChange flag when UpdateUI runs; without
 * data it does nothing.
 */
using UnityEngine;

public class NavEnemy : MonoBehaviour
{
    public Planet.WorldIslandData mData;
	public UISprite mChange;
    public void UpdateUI()
    {
        if (mData == null) return;
        NGUITools.SetActive(mChange.gameObject, mData.pvpCanChange);
    }
}
