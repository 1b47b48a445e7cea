/*
 * Plays the castle's fall. It restores normal time scale and sinks the castle with a tween while
 * the camera shakes and an effect plays. A coroutine then hides the castle's renderer and spawns
 * ruins on its hex. Outside report playback, it flies the island's resources and the PK reward
 * first, and finally raises the game-finished event with result 1.
 */
using UnityEngine;
using System.Collections;
using PlaneHexMap;


public class CastleDestroyBehavior : MonoBehaviour
{
    protected int _icount;
    protected int _igcount;
    protected int _curPosIndex;

    protected CastleBehavior _behavior;

    public void Play(int posIdx,CastleBehavior bh)
    {
        // Resets both the engine and the battle time scale so the sequence plays at normal speed.
        Time.timeScale = 1.0f;
        BattleController.Instance().timeScale = 1.0f;
        _behavior = bh;
        _curPosIndex = posIdx;


        float destroyForward = 3.0f;
        
		if(null != _behavior)
		{
			HexNode hnode = WorldUtil.GetHexNode(_curPosIndex);
	        // The castle sinks from y 0.05 to -1.2 over the same 3 seconds used for the shake and
	        // the effect.
	        Vector3 basePos = new Vector3(hnode.GetWorldPos().x,0.05f, hnode.GetWorldPos().y);
			
			TweenPosition pos = _behavior.gameObject.AddComponent<TweenPosition>();
			pos.ResetToBeginning();
			pos.from = basePos;
			pos.to = new Vector3(basePos.x,-1.2f,basePos.z);
	        pos.duration = destroyForward;
	        pos.PlayForward();
		}
        CameraShake.Shake(destroyForward, 0.03f, false);
        AudioManager.Play("castle_break");
        BattleEffectManager.Instance().PlayEff("chengbao_destroy", this.transform.position + new Vector3(0, 0.1f, 0), 1.2f,0.0f, destroyForward);
        // Started by name, so it can also be stopped by name.
        StartCoroutine("PlayResActor");
    }

    IEnumerator PlayResActor()
    {
        yield return new WaitForSeconds(1.5f);

        if (null != _behavior && null != _behavior.transform)
        {
            // Only the first Renderer found under the castle is disabled.
            Renderer render = _behavior.transform.GetComponentInChildren<Renderer>();
            if (render != null)
            {
                render.enabled = false;
            }
        }

        HexNode hNode = WorldUtil.GetHexNode(_curPosIndex);
        Vector3 pos = new Vector3(hNode.GetWorldPos().x, 0, hNode.GetWorldPos().y);
        Transform trans = Scene.GetPool().Spawn("zhuchengruins");
        trans.position = pos;
        yield return new WaitForSeconds(1.5f);

        // Report playback finishes at once, without the resource animation.
        if (IBtInitializer.IsReport())
            DoFinished();
        else
        {
            GameObject go = new GameObject("BTMotionActor");
            go.transform.position = trans.position;
            BTMotionActor action = go.AddComponent<BTMotionActor>();
            action.AddMotion(resource_type.GOLD, BattleReport.Instance().Data().island.data.Gold);
            action.AddMotion(resource_type.WOOD, BattleReport.Instance().Data().island.data.Wood);
            action.AddMotion(resource_type.PK, GetPKValueCount());
            // Stone is shown only when the island holds stone and the player's stone capacity is
            // above 0.
            if (BattleReport.Instance().Data().island.data.Stone > 0 && DataManager.Instance().Player.StoneCapcity > 0)
            {
                action.AddMotion(resource_type.STONE, BattleReport.Instance().Data().island.data.Stone);
            }
            action.Play(delegate()
            {
                DoFinished();
            });
        }
    }

    /// <summary>
    /// The PVE reward takes precedence over the PVP one, and the result is 0 when neither data set
    /// exists.
    /// </summary>
    private int GetPKValueCount()//获得pk显示数量
    {
        int iPK = 0;
        BattleData bd = WorldBattle.GetInstance().battleData;
        if (bd.pve_data!=null)
        {
            iPK = bd.pve_data.Reward_pk;
        }
        else if (bd.pvp_objs != null)
        {
            iPK = bd.pvp_objs.Reward_pk;
        }
        
        return iPK;
    }

    private void DoFinished()
    {
        Hashtable hashtable = new Hashtable();
        hashtable.Add("result", 1);
        EventDispatcher.OnEvent(BattleController.Instance().eventSys, new ZentafenEventArgs(BEvent.BEvent_GameFinished, hashtable));
    }
}
