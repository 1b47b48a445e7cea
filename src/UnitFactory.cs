using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds soldier models outside the battle's units: for barracks, the recruit views, the editor
/// and the simulator. A model group is an empty root with the army's soldier models laid out in its
/// line-up around it.
/// </summary>
public class UnitFactory
{
    static UnitFactory _instance;

    public static UnitFactory Instance()
    {
        if (_instance == null)
        {
            _instance = new UnitFactory();
        }
        return _instance;
    }

    public GameObject Create(int armyID, string name, CampBelongType belong, int areaSwap = 0)
    {
        return CreateByTempID(armyID, Army_Type.GetInitCount((int)ArmyUtil.GetArmyType(armyID)), name, belong, areaSwap);
    }

    public GameObject CreateByObjID(int objID, int count, string name)
    {
        return CreateByTempID(ObjectUtil.ObjectId2TemplateId(objID), count, name, CampBelongType.Camp_Mine);
    }

    public GameObject CreateByTempID(int tempID, int count, string name, CampBelongType belong, int areaSwap = 0)
    {
        GameObject root = new GameObject(name);
        List<GameObject> soldiers = AllocSoldiers(tempID, count, root.transform, areaSwap);
        for (int i = 0; i < soldiers.Count; i++)
        {
            SoldierModelUIControl ui = soldiers[i].GetComponentInChildren<SoldierModelUIControl>();
            if (ui != null)
            {
                ui.SetOppose(belong);
            }
        }
        return root;
    }

    /// <summary>
    /// Places count soldier models of the army under parent, on the line-up around its position.
    /// </summary>
    public List<GameObject> AllocSoldiers(int tempID, int count, Transform parent, int areaSwap = 0)
    {
        List<GameObject> soldiers = new List<GameObject>();
        GameObject prefab = Resources.Load(PathConst.ResModelRoot + "Soldiers/" + ArmyUtil.GetPrefabModleName(tempID, areaSwap)) as GameObject;
        if (prefab == null)
        {
            return soldiers;
        }
        List<Vector3> positions = MathCaUtil.getLineupPositions(parent.position, count);
        for (int i = 0; i < count; i++)
        {
            GameObject soldier = GameObject.Instantiate(prefab) as GameObject;
            soldier.transform.parent = parent;
            soldier.transform.position = positions[i];
            soldier.transform.localRotation = Quaternion.identity;
            soldiers.Add(soldier);
        }
        return soldiers;
    }
}
