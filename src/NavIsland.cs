/*
 * Drives one island marker on the world map. Start calls UpdateUI, which fills the child labels
 * and sprites from the island data and routes the first button to OnClickIsland. Clicks reach
 * ShowOper, which picks a pooled dialog prefab from the island's type, refresh time and review
 * record. It places the dialog by the island with NavFollowTarget and wires PlanetOp callbacks.
 * Every dialog path destroys the dialog held in WorldPlanetUtil.OperDlg before spawning, so one is
 * open at a time.
 */
using UnityEngine;
using Thrift.Async;
using System.Reflection;
using I2.Loc;

public class NavIsland : MonoBehaviour 
{
	/// <summary>
	/// Key into DataManager.worldIslands; 0 means the player's home island.
	/// </summary>
	protected int _IslandID;
	/// <summary>
	/// When set, UpdateUI leaves the labels alone and ShowOper opens the newbie dialog instead.
	/// </summary>
	public bool newbieOp;
	/// <summary>
	/// True for button clicks, false for guide-driven clicks.
	/// </summary>
	protected bool IsNormalClick;
	
	public NavIsland()
    {
    }
	
	public int IslandID
	{
		get
		{
			return _IslandID;
		}
		set
		{
			_IslandID = value;
		}
	}

	/// <summary>
	/// Labels are filled once here; setting IslandID later does not refresh them by itself.
	/// </summary>
	void Start()
	{
		UpdateUI();
	}

	protected bool IsHome()
	{
		return IslandID == 0;
	}

	protected void UpdateUI()
	{
        if (newbieOp)
        {
            return;
        }
		string level = string.Empty;
		string name = string.Empty;
		if (IsHome())
		{
			level = DataManager.Instance().Player.Level.ToString();
			name = DataManager.Instance().Player.Name;
		}
		else
		{
            island_data island = DataManager.Instance().worldIslands[IslandID].data;
			level = island.Level.ToString();
			// Creeps, boss and activity islands take a localized name from their World_Map_Level
			// entry.
			if (island.Enemy_type == enemy_type.Creeps 
                || island.Enemy_type == enemy_type.Boss
                || island.Enemy_type == enemy_type.Activity)
			{
                name = ScriptLocalization.Get(World_Map_Level.GetName((int)island.Level_player_id));
			}
			else if (island.Enemy_type == enemy_type.ResourcePoint)
			{
				// A resource point without an owner name shows the no-owner text; otherwise the
				// owner's name is formatted into the localized pattern.
				if (string.IsNullOrEmpty(island.Name))
				{
					name = ScriptLocalization.Get("WorldPlanet/IslandName/NoOwner");
				}
				else
				{
					name = string.Format(ScriptLocalization.Get("WorldPlanet/IslandName/SomebodyIsland"), island.Name);
				}
			}
			else if (island.Enemy_type == enemy_type.ResourcePointOwn)
			{
				name = ScriptLocalization.Get("WorldPlanet/IslandName/YourIsland");
			}
			else
			{
				// Remaining types, PvP among them, show the island's own name.
				name = island.Name;
			}
		}

		// Labels are matched by GameObject name, and only active ones are found.
		UILabel[] labels = GetComponentsInChildren<UILabel>();
		foreach (UILabel label in labels)
		{
			if (label.name.Equals("Level"))
			{
				label.text = level;
			}
			else if (label.name.Equals("Name"))
			{
				label.text = name;
			}
		}

		// Passing true includes inactive sprites, which the Change marker needs because it may be
		// hidden and must be switched on.
		UISprite[] sprites = GetComponentsInChildren<UISprite>(true);
		foreach (UISprite sprite in sprites)
		{
			if (sprite.name.Equals("headbg"))
			{
                island_data island = DataManager.Instance().worldIslands[IslandID].data;
			    if (island.Enemy_type == enemy_type.ResourcePoint 
                    || island.Enemy_type == enemy_type.ResourcePointOwn)
				{
				    // A resource type other than gold, wood or stone leaves the head sprite
				    // unchanged.
				    resource_type type = ResPoint.GetResType(island.Ext_id);
				    if (type == resource_type.GOLD)
				    {
				        sprite.spriteName = "icon_gold_normal";
				    }
				    else if (type == resource_type.WOOD)
				    {
				        sprite.spriteName = "icon_wood_normal";
                    }
                    else if (type == resource_type.STONE)
				    {
				        sprite.spriteName = "icon_stone_normal";
                    }
                }
			}
			else if (sprite.name.Equals("Change"))
			{
                island_data island = DataManager.Instance().worldIslands[IslandID].data;
				if (island.Enemy_type == enemy_type.ResourcePoint
                    || island.Enemy_type == enemy_type.Pvp)
				{
					// The change marker shows only once the refresh time has passed. Other island
					// types leave it as the prefab has it: hidden.
					NGUITools.SetActive(sprite.gameObject,
                        TimeUtil.Local2GMT() >= TimeUtil.GetDateTime(island.Refresh_time));
				}
			}
		}

		// Only the first button found is wired.
		UIButton btn = GetComponentInChildren<UIButton>();
		if (btn != null)
		{
			EventDelegate.Add(btn.onClick, new EventDelegate.Callback(OnClickIsland));
		}
	}
    
	public void OnClickIsland()
	{
		IsNormalClick = true;
        ShowOper();
    }

	public void OnGuideClickIsland()
	{
		IsNormalClick = false;
		ShowOper();
	}

	/// <summary>
	/// Opens a pooled "DetailOp" popup by the island showing the title and detail text derived from
	/// the refresh record. If the island has no usable widget, the old dialog is still closed and
	/// nothing opens.
	/// </summary>
	public void OnItemClickIsland(island_refresh_record record)
	{
        WorldPlanetUtil.DestroyOperDlg();

        UIWidget islandSprite = GetIslandUIWidget();
        if (islandSprite == null)
        {
            return;
        }

        GameObject root = NavigationRoot.root;
        // Stored before positioning so a later DestroyOperDlg removes this popup. Unlike ShowOper,
        // it stays parented under NavigationRoot.root.
        WorldPlanetUtil.OperDlg = Scene.GetPool().Spawn("DetailOp", root.transform).gameObject;
        WorldPlanetUtil.OperDlg.transform.localScale = Vector3.one;

	    string title;
	    string detail;
        LogInfoItemDialog.GetEvent(record, out title, out detail);

	    UILabel[] labels = WorldPlanetUtil.OperDlg.GetComponentsInChildren<UILabel>();
	    foreach (UILabel label in labels)
	    {
	        if (label.name.Equals("Title"))
	        {
	            label.text = title;
	        }
            else if (label.name.Equals("Detail"))
            {
                label.text = detail;
            }
	    }
        WorldPlanetUtil.OperDlg.GetComponent<NavFollowTarget>().Follow(islandSprite);
    }

    /// <summary>
    /// Opens a pooled "SummeryOp" popup by the island and passes the four summary values to its
    /// NavSummary.
    /// </summary>
    public void OnSummryClickIsland(int spy,int attack,int eli, string time)
    {
        WorldPlanetUtil.DestroyOperDlg();

        UIWidget islandSprite = GetIslandUIWidget();
        if (islandSprite == null)
        {
            return;
        }

        GameObject root = NavigationRoot.root;
        WorldPlanetUtil.OperDlg = Scene.GetPool().Spawn("SummeryOp", root.transform).gameObject;
        WorldPlanetUtil.OperDlg.transform.localScale = Vector3.one;

        WorldPlanetUtil.OperDlg.GetComponent<NavFollowTarget>().Follow(islandSprite);
        WorldPlanetUtil.OperDlg.GetComponent<NavSummary>().SetSummary(spy,attack, eli, time);
    }

    /// <summary>
    /// Picks the first active sprite whose name has no underscore, e.g. skipping one named
    /// "icon_x"; if none matches it falls back to any widget, and the result can be null.
    /// </summary>
    private UIWidget GetIslandUIWidget()
    {
        UIWidget islandSprite = null;
        UISprite[] widgets = GetComponentsInChildren<UISprite>();
        for (int i = 0; i < widgets.Length; i++)
        {
            if (!widgets[i].name.Contains("_"))
            {
                islandSprite = widgets[i];
                break;
            }
        }

        if (islandSprite == null)
        {
            islandSprite = GetComponentInChildren<UIWidget>();
        }

        return islandSprite;
    }

	protected void ShowOper()
	{
        // Closes the military panel and any previous dialog before choosing a new one.
        WorldPlanetNGUIEventHandler.instance.OnBtnCloseMilitary();
        WorldPlanetUtil.DestroyOperDlg();
        
		UIWidget islandSprite = GetIslandUIWidget();
        if (islandSprite == null)
        {
            return;
        }

        GameObject root = NavigationRoot.root;
        string name = string.Empty;
        if (newbieOp)
        {
            name = "NewbieAttackOp";
        }
        else if (IsHome())
		{
            name = "BackHomeOp";
		}
		else
		{
            island_data island = DataManager.Instance().worldIslands[_IslandID].data;
            // For a resource point, passing the refresh time selects the variants with change; a
            // reviewed island gets the "Res" variant in every branch.
            if (island.Enemy_type == enemy_type.ResourcePoint)
            {
                // Equal times count as passed, here and in the other refresh checks.
                if (TimeUtil.Local2GMT() >= TimeUtil.GetDateTime(island.Refresh_time))
                {
                    name = IslandReviewRecord.IsReview(IslandID) ? "AttackIslandOpWithChangeRes" : "AttackIslandOpWithChange";
                }
                else
                {
                    name = IslandReviewRecord.IsReview(IslandID) ? "AttackIslandOpWithRes" : "AttackIslandOp";
                }
            }
            else if (island.Enemy_type == enemy_type.ResourcePointOwn)
            {
                name = "OwnIslandOp";
            }
            else if (island.Enemy_type == enemy_type.Pvp &&
                TimeUtil.Local2GMT() >= TimeUtil.GetDateTime(island.Refresh_time))
            {
                name = IslandReviewRecord.IsReview(_IslandID) ? "AttackPvPOpWithRes" : "AttackPvPOp";
            }
            else
            {
                // This also catches PvP islands whose refresh time has not yet passed, which get
                // the PvE dialog.
                name = IslandReviewRecord.IsReview(_IslandID) ? "AttackPveOpWithRes" : "AttackPveOp";
            }
		}

        GameObject go = Scene.GetPool().Spawn(name, root.transform).gameObject;
        // Reparented to the UI root after spawning, then scaled to one so the parent change leaves
        // no inherited scale.
        go.transform.parent = NGUITools.GetUIRoot().transform;
        go.transform.localScale = Vector3.one;
		WorldPlanetUtil.OperDlg = go;

	    go.GetComponent<NavFollowTarget>().Follow(islandSprite);
        PlanetOp op = go.GetComponent<PlanetOp>();
		// IslandID is set before Init so the dialog initializes for this island.
		op.IslandID = _IslandID;
		op.Init();
		op.OnBtnHome = delegate()
		{
            WorldPlanetUtil.DestroyOperDlg();
			MajorCitySceneHandler.Run();
		};
		
		op.OnBtnAttack = delegate()
		{
            // Recording the review first makes the next ShowOper for this island pick a "Res"
            // variant.
            IslandReviewRecord.Review(_IslandID);
            WorldAttack.ViewIsland(_IslandID);
			WorldPlanetUtil.DestroyOperDlg();
		};
        
		op.OnBtnChange = delegate()
		{
			// The dialog closes at once; the island refreshes only when the server reply arrives.
			WorldPlanetUtil.DestroyOperDlg();
			Network.Client.change_island_data(IslandID, delegate(MethodInfo mi, object obj) 
			{
				try
				{
					island_data data = RpcResult.getResult<island_data>(mi, obj);
					// The returned island data is parsed into DataManager first, so the refresh
					// reads the new values.
					DataManager.Instance().ParseIsland(data);
					WorldPlanetUtil.Instance().RefrashIsland(data.Island_id);
				}
				catch (refresh_island_exception e)
				{
					// A refresh_island_exception is only logged; other exceptions are not caught
					// here.
					LogDebug.Log("refresh_island_exception error_code: " + e.Error_code);
				}
			});
		};
		
		op.OnBtnLogin = delegate()
		{
			WorldPlanetUtil.DestroyOperDlg();
			// Enters the resource island scene for this island with false as the second argument.
			ResIslandSceneHandler.Run(IslandID, false);
		};
	}
}
