/*
 * Button handler that opens the ranking window through RankWindowSP.ShowRanks.
 */
using UnityEngine;

public class RankMenu : MonoBehaviour
{
    public void OnBtnClick()
    {
        RankWindowSP.ShowRanks();
    }
}
