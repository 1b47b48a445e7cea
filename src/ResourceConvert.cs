/*
 * Prices shortfalls of gold, wood and stone, and remaining minutes, in diamonds, with separate
 * recruit and building variants.
 */
using UnityEngine;

public class ResourceConvert {

    /// <summary>
    /// 据点资源购买转钻石-招兵处
    /// </summary>
    /// <param name="resource_type"></param>
    /// <returns></returns>
    public static int ResourceToDiamondsInRecruit(resource_type resource_type, int amount)
    {
        // The shortfall is amount minus stock held. The rate per diamond is base plus level times
        // k plus ceil(shortfall·f/10000). Past capacity, the excess amount − capacity is added.
        // The result is ceil(real/rate·2.5). Example: amount 5000, gold 1000, level 10: shortfall
        // 4000, rate 2202, ceil(4.54) = 5.
        int result_d = 0;
        switch (resource_type)
        {
            case resource_type.GOLD:     //金币转钻石
                int tmpamount = amount - DataManager.Instance().Player.Gold;
                int pergold =  2000 + DataManager.Instance().Player.Level * 20 +  Mathf.CeilToInt( tmpamount *5f/10000f);   //每颗钻石可以购买的金币数量
                int realamount = 0;
                // Example: capacity 10000, amount 12000, gold 1000: shortfall 11000 becomes 12000
                // − 10000 + 11000 = 13000.
                if (amount > DataManager.Instance().Player.GoldCapcity)
                {
                    //金币消耗超上限了
                    realamount = amount - DataManager.Instance().Player.GoldCapcity + tmpamount;
                }
                else
                {
                    realamount = tmpamount;
                }
                result_d = Mathf.CeilToInt(realamount/(float)pergold * 2.5f);
                break;
            case resource_type.WOOD:     //木头转钻石
                tmpamount = amount - DataManager.Instance().Player.Wood;
                int perwood = 1000 + DataManager.Instance().Player.Level * 10 + Mathf.CeilToInt(tmpamount * 2f / 10000f);   //每颗钻石可以购买的木头数量
                realamount = 0;
                if (amount > DataManager.Instance().Player.WoodCapcity)
                {
                    //木头消耗超上限了
                    realamount = amount - DataManager.Instance().Player.WoodCapcity + tmpamount;
                }
                else
                {
                    realamount = tmpamount;
                }
                result_d = Mathf.CeilToInt(realamount / (float)perwood* 2.5f);
                break;
            case resource_type.STONE:     //石头转钻石
                tmpamount = amount - DataManager.Instance().Player.Stone;
                // Unlike gold and wood, the stone rate has no base constant; level 10 with a
                // shortfall of 5000 gives 300 + 1 = 301.
                int perstone = DataManager.Instance().Player.Level * 30  +  Mathf.CeilToInt(tmpamount * 2f / 10000f);   //每颗钻石可以购买的石头数量
                realamount = 0;
                if (amount > DataManager.Instance().Player.StoneCapcity)
                {
                    //石头消耗超上限了
                    realamount = amount - DataManager.Instance().Player.StoneCapcity + tmpamount;
                }
                else
                {
                    realamount = tmpamount;
                }
                result_d = Mathf.CeilToInt(realamount / (float)perstone* 2.5f);
                break;
        }
        return result_d;
    }


    /// <summary>
    /// 时间转钻石
    /// </summary>
    /// <param name="mins"></param>
    /// <returns></returns>
    public static int TimeToDiamondsInRecruit(int mins, int total_mins)
    {
        // Example: 30 of 60 minutes gives 15 × 1.5 = 22.5, rounded up to 23.
        if (total_mins <= 0) return 0;
        int consant = 2;
        float tmp = mins / (float)consant;

        int diam = Mathf.CeilToInt(tmp * (1 + mins / (float)total_mins));
        return diam;
    }





    /// <summary>
    /// 据点资源购买转钻石-建造处
    /// </summary>
    /// <param name="resource_type"></param>
    /// <param name="amount"></param>
    /// <param name="compare_player_cur">是否要与各据点拥有的资源作比较</param>
    /// <returns></returns>
    public static int ResourceToDiamondsInBuilding(resource_type resource_type, int amount, bool compare_player_cur = true)
    {
        // Same rate and capacity rules as the recruit version, without the 2.5 factor. A negative
        // shortfall returns 0, and compare_player_cur false prices the whole amount. Example: wood
        // amount 3000, held 1000, level 5: rate 1051, ceil(1.90) = 2.
        int result_d = 0;
        switch (resource_type)
        {
            case resource_type.GOLD:     //金币转钻石
                int tmpamount = amount - DataManager.Instance().Player.Gold;
                if (!compare_player_cur) tmpamount = amount;

                if (tmpamount < 0) return 0;
                int pergold = 2000 + DataManager.Instance().Player.Level * 20 + Mathf.CeilToInt(tmpamount * 5f / 10000f);   //每颗钻石可以购买的金币数量
                Debug.Log("每钻购买金币数:" + pergold);
                int realamount = 0;
                if (amount > DataManager.Instance().Player.GoldCapcity)
                {
                    //金币消耗超上限了
                    realamount = amount - DataManager.Instance().Player.GoldCapcity + tmpamount;
                }
                else
                {
                    realamount = tmpamount;
                }
                Debug.Log("实际购买金币数:" + realamount);
                result_d = Mathf.CeilToInt(realamount / (float)pergold);
                break;
            case resource_type.WOOD:     //木头转钻石
                tmpamount = amount - DataManager.Instance().Player.Wood;
                if (!compare_player_cur) tmpamount = amount;
                if (tmpamount < 0) return 0;
                int perwood = 1000 + DataManager.Instance().Player.Level * 10 + Mathf.CeilToInt(tmpamount * 2f / 10000f);   //每颗钻石可以购买的木头数量
                Debug.Log("每钻购买木材数:" + perwood);
                realamount = 0;
                if (amount > DataManager.Instance().Player.WoodCapcity)
                {
                    //木头消耗超上限了
                    realamount = amount - DataManager.Instance().Player.WoodCapcity + tmpamount;
                }
                else
                {
                    realamount = tmpamount;
                }
                Debug.Log("实际购买木材数:" + realamount);
                result_d = Mathf.CeilToInt(realamount / (float)perwood);
                break;
            case resource_type.STONE:     //石头转钻石
                tmpamount = amount - DataManager.Instance().Player.Stone;
                if (!compare_player_cur) tmpamount = amount;

                if (tmpamount < 0) return 0;
                int perstone = DataManager.Instance().Player.Level * 30 + Mathf.CeilToInt(tmpamount * 2f / 10000f);   //每颗钻石可以购买的石头数量
                Debug.Log("每钻购买石材数:" + perstone);

                realamount = 0;
                if (amount > DataManager.Instance().Player.StoneCapcity)
                {
                    //石头消耗超上限了
                    realamount = amount - DataManager.Instance().Player.StoneCapcity + tmpamount;
                }
                else
                {
                    realamount = tmpamount;
                }
                Debug.Log("实际购买石材数:" + realamount);
                result_d = Mathf.CeilToInt(realamount / (float)perstone);
                break;
        }
        return result_d;
    }

    /// <summary>
    /// 时间转钻石
    /// </summary>
    /// <param name="mins"></param>
    /// <returns></returns>
    public static int TimeToDiamondsInBuilding(int mins, int total_mins)
    {
        // Divides by 7 instead of 2: 70 of 70 minutes gives 10 × 2 = 20.
        int consant = 7;
        float tmp = mins / (float)consant;

        int diam = Mathf.CeilToInt(tmp * (1 + mins/(float)total_mins));
        return diam;
    }

}
