/*
 * Test component that fills several hash-keyed collections with 100 entries on start and then runs
 * a graph search every frame. The search starts from the first army unit's position and action
 * values. GetArmyID looks up an army id by a node's position in WorldBattle's army table and
 * returns 0 when there is none.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PlaneHexMap;
using HoneyComb;

public class TestAlgorithm : MonoBehaviour
{
    HexNode hn;
    Dictionary<Vector3i, List<HexNode>> testDic = new Dictionary<Vector3i, List<HexNode>>();
    Hashtable testHash = new Hashtable();
    /// <summary>
    /// Key type whose equality and hash use only x, so values that differ only in y or z count as
    /// the same key, e.g. MyInt(5) with y=1 equals MyInt(5).
    /// </summary>
    public struct MyInt : System.IEquatable<MyInt>
    {
        public int x;
        public int y;
        public int z;

        public MyInt(int x)
        {
            this.x = x;
            this.y = 0;
            this.z = 0;
        }

        public static MyInt zero = new MyInt(0);

        // 这里的HashCode的实现是重要的 主要是避免Hash碰撞
        public override int GetHashCode()
        {
            return x;
        }

        public bool Equals(MyInt other)
        {
            return x == other.x;
        }

        public override bool Equals(object obj)
        {
            MyInt temp = (MyInt)obj;
            return this.x == temp.x;
        }
    }
    Dictionary<MyInt, int> testDic2 = new Dictionary<MyInt, int>();
    /// <summary>
    /// Uses keys i and (i,-i,0) for i from 0 to 99; Hashtable.Add throws on a duplicate key,
    /// whereas the dictionary indexers overwrite.
    /// </summary>
    void Start()
    {
        for (int i = 0; i < 100; i++)
        {

            List<HexNode> tt = new List<HexNode>();
            tt.Add(new HexNode(i));
            testDic[new Vector3i(i,-i,0)] = tt;
            testDic2[new MyInt(i)] = i;
            testHash.Add(new MyInt(i), i);
        }
    }
    void Update()
    {
        TestGraphSearch();
    }
    /// <summary>
    /// 查询hexnode的army.id
    /// </summary>
    /// <param name="hn">hexnode(其坐标当做hash的key)</param>
    /// <returns>哈希表中存储的key的value armyid</returns>
    public int GetArmyID(HexNode hn)
    {
        int armyid = 0;
        WorldBattle wb = WorldBattle.GetInstance();
        Dictionary<Vector3i, int> dic = wb.armys;
        // TryGetValue leaves armyid at 0 on a miss, and 0 is also the explicit fallback, so 0
        // means no army at that position.
        if(dic.TryGetValue(hn.position,out armyid))
        {
            return armyid;
        }
        return 0;
    }

    /// <summary>
    /// 利用搜搜算法搜索
    /// </summary>
    void TestGraphSearch()
    {
        // Takes whichever unit the dictionary enumerates first; the loop exits after one item.
        ArmyUnit army = null;
        Dictionary<int, ArmyUnit> dict = HubDataUtil.Get_DictArmyUnits();
        foreach (ArmyUnit tmp in dict.Values)
        {
            army = tmp;
            break;
        }
        ComAttribute cAttr = army.GetAttribute<ComAttribute>();
        FightAttribute fAttr = army.GetAttribute<FightAttribute>();
        // The search is bounded by the unit's action-value limit and current action value,
        // starting from its client id and current position index.
        World.GetInstance().search.BeginSearch(cAttr.clientID, cAttr.curPosIdx, fAttr.limitActionVal, fAttr.curActionVal);
    }
}    
