/*
 * Holds one unit chosen for battle: its own-force slot and table id, or its mercenary slot and id,
 * plus a ready flag.
 */
using UnityEngine;


public class FightForce
{
    
    
    public int ownForce_pos = -1;	
	//是否是雇佣军
	public bool isMercenary = false;
    //是否是雇佣军, index
	public int mercenary_pos = -1;
    //表ID
	public int ownForce_id = -1 ;
	//表ID（雇佣军ID）
	public int mercenary_id = -1;
	
	public bool isReady;

    /// <summary>
    /// Leaves mercenary_pos and mercenary_id at -1.
    /// </summary>
    public FightForce(int pos, bool isM, int id, bool isR)
	{
		ownForce_pos = pos;
		isMercenary = isM;
		ownForce_id = id;
		isReady = isR;
	}

    public FightForce ()
    {
    }
}
