/*
 * A map object placed on a hex grid with a direction and an event type. Its 3D scene object is
 * created lazily by AdapterActive, which then toggles its visibility. The discovered flag follows
 * every SetActive call, but isActived changes only once a scene object exists.
 */
using System;
using System.IO;
using UnityEngine;
using Construction;
using PlaneHexMap;

public class BattleObject : ObjData
{
    public int gridIdx = -1;
    public int dir = 0;
    public bool isActived = false;
    public bool bDiscovered = false;
    public GameObject obj;

    public BattleObject(int instanceID, int objID, EvtObjectType type, int gridIdx, int dir, bool active) 
        : base(instanceID, objID)
    {
        // For trap objects, the inherited template ID is replaced with the trap template mapped
        // from the object ID.
        if (ObjectUtil.IsTrap(objID))
        {
            mTempID = ObjectUtil.Object2TrapTempID(objID);
        }

        this.dir = dir;
        this.type = type;
        this.gridIdx = gridIdx;
        this.isActived = active;
    }

    /// <summary>
    /// Property wrapper over the public bDiscovered field, so both read and write the same value.
    /// </summary>
    public bool isDiscovered
    {
        set
        {
            bDiscovered = value;
        }
        get
        {
            return bDiscovered;
        }
    }

    public EvtObjectType type = EvtObjectType.EvtObj_Type_Unknown;

    /// <summary>
    /// Ensures the scene object exists before toggling it; calling this repeatedly creates it only
    /// once.
    /// </summary>
    public void AdapterActive(bool active)
    {
        Create3DObject();
        SetActive(active);
    }

    public void SetActive(bool bActive)
    {
        // Discovery is recorded even when there is no scene object yet.
        isDiscovered = bActive;

        if (obj != null)
        {
            isActived = bActive;
            obj.SetActive(bActive);
        }
    }

    private void Create3DObject()
    {
        if (obj == null)
        {
            // Only the Bure type passes the stored direction and gets the bomb and buff display
            // components. Every other type is built with direction 0.
            if (type == EvtObjectType.EvtObj_Type_Bure)
            {
                obj = BuildingFactory.Instance.Create(ObjectUtil.ObjectId2TemplateId(mObjID), "huoyaotong", dir, false, BuildingArea.Area.Normal);
                obj.AddComponent<BureBomb>();
                obj.AddComponent<BureBufShow>();
            }
            else
            {
                obj = BuildingFactory.Instance.Create(ObjectUtil.ObjectId2TemplateId(mObjID), "jijiubao", 0, false, BuildingArea.Area.Normal);
            }

            HexNode node = WorldUtil.GetHexNode(gridIdx);
            // The hex world position's x and y become the scene's x and z, with the object placed
            // on the ground plane at height 0.
            obj.transform.position = new Vector3(node.GetWorldPos().x, 0, node.GetWorldPos().y);
            obj.transform.parent = BattleManager.GetTransform();
        }
    }

    /// <summary>
    /// Loads a 2D prefab by template and places it 0.2 above the ground on the object's grid.
    /// </summary>
    private void Create2DObject(int templateID)
    {
        string modelUrl = PathConst.ResModelRoot + TrapUtil.GetPrefabModelName2D(templateID);
        obj = UnityEngine.Object.Instantiate(Resources.Load(modelUrl)) as GameObject;
        HexNode node = WorldUtil.GetHexNode(gridIdx);
        obj.transform.position = new Vector3(node.GetWorldPos().x, 0.2f, node.GetWorldPos().y);
    }
}
