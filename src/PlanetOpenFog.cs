using UnityEngine;
using System.Reflection;
using I2.Loc;

/// <summary>
/// Dialog shown over a selected fog tip: it shows the gold the fog costs and opens the fog with
/// open_world_fog. Pos is the tip's place on the globe; the camera turns to it once the fog is open.
/// </summary>
public class PlanetOpenFog : MonoBehaviour
{
	public UILabel GoldNum;
	public UIButton btnOpen;

	public Vector3 Pos;

	protected int _fogID;
	public int FogID
	{
		get { return _fogID; }
		set
		{
			_fogID = value;
			GoldNum.text = WorldPlanetUtil.Instance().GetFog(_fogID).gold.ToString();
		}
	}

	void Start()
	{
		EventDelegate.Add(btnOpen.onClick, OnBtnOpen);
	}

	public void OnBtnOpen()
	{
		int fogID = _fogID;
		WorldFog fog = WorldPlanetUtil.Instance().GetFog(fogID);
		if (!WorldPlanetUtil.Instance().CanFogOpen(fogID))
		{
			TipShow.MsgTipError(string.Format(ScriptLocalization.Get("WorldPlanet/NeedSaogangLv"), fog.radar_level));
			return;
		}
		if (DataManager.Instance().Player.Gold < fog.gold)
		{
			TipShow.MsgTipError(ScriptLocalization.Get("LackOfRes"));
			return;
		}
		cost expect = new cost();
		expect.Gold = fog.gold;
		Vector3 pos = Pos;
		WorldPlanetUtil.DestroyOperDlg();
		Network.Client.open_world_fog(fogID, expect, delegate(MethodInfo mi, object obj)
		{
			try
			{
				open_world_fog_data data = RpcResult.getResult<open_world_fog_data>(mi, obj);
				DataManager.Instance().Player.Gold -= data.Cost.Gold;
				DataManager.Instance().OpenFog(data.Fog_id);
				if (WorldPlanetUtil.Instance() != null)
				{
					WorldPlanetUtil.Instance().OpenFog(data.Fog_id);
					TouchesHandler.SceneInstance.FocusIsland(WorldPlanetUtil.Instance().getBelongIndex(pos), 0.5f, null, false);
				}
				if (PlayerRes.Instance != null)
				{
					PlayerRes.Instance.UpdateRes();
				}
			}
			catch (world_fog_exception e)
			{
				WarningWindow.Warning("Error:" + e.Error_code);
			}
			catch (refresh_island_exception e)
			{
				WarningWindow.Warning("Error:" + e.Error_code);
			}
		});
	}
}
