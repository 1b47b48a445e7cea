/*
 * Holds the battle calculation tuning values as static fields and tables, loads them once from the
 * CaculaotorConf config text, and serves them through lookup methods with per-method defaults.
 * InitCreateConf uses the editor config reader while the battle simulator is active and the other
 * reader otherwise, then parses the JSON and overwrites the built-in defaults. Keyed tables are
 * filled by ParseToDicVal from [key, value] pairs. Lookups cast enum values to int keys and fall
 * back to a fixed value when a key is absent, except the siege and attack factor getters, which
 * fall back to the table's key 0 entry. CaculatorEx picks a damage factor and hands the work to
 * Caculator.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using HoneyComb;

public class CaculatorConfConst
{
    /// <summary>
    /// JSON property names in the config text. InitCreateConf reads each value under its key, and
    /// move_cost and battle_amend are read inside the attacker_on_building and defencer_on_building
    /// objects.
    /// </summary>
    public static string earning_value = "earning_value";
    public static string strength_factor = "strength_factor";
    public static string action_factor = "action_factor";
    public static string elite_factor = "elite_factor";
    public static string priority_factor = "priority_factor";
    public static string refrain_factor = "refrain_factor";
    public static string catapult_zooz_factor = "catapult_zooz_factor";
    public static string catapult_round_factor = "catapult_round_factor";
    public static string ballisa_level1_factor = "ballisa_level1_factor";
    public static string ballisa_level2_factor = "ballisa_level2_factor";
    public static string ballisa_level3_factor = "ballisa_level3_factor";
    public static string ballisa_level4_factor = "ballisa_level4_factor";
    public static string siege_attack_factor = "siege_attack_factor";
    public static string spearman_vs_cavalry_factor = "spearman_vs_cavalry_factor";
    public static string erect_vs_facity_factor = "erect_vs_facity_factor";
    public static string scout_vs_castle = "scout_vs_castle";
    public static string nuqi_kill_factor = "nuqi_kill_factor";
    public static string attack_nuqi_val = "attack_nuqi_val";
    public static string beatback_nuqi_val = "beatback_nuqi_val";
    public static string defend_nuqi_val = "defend_nuqi_val";
    public static string pincer_nuqi_val = "pincer_nuqi_val";
    public static string nuqi_building_hit_factor = "nuqi_building_hit_factor";
    public static string attacker_on_building = "attacker_on_building";
    public static string defencer_on_building = "defencer_on_building";
    public static string move_cost = "move_cost";
    public static string battle_amend = "battle_amend";
    public static string increase_nuqival_onroundstart_con = "increase_nuqival_onroundstart_con";
    public static string increate_cityhurtval_onroundstart_con = "increate_cityhurtval_onroundstart_con";
    public static string com_attack_citywall_nuqi = "com_attack_citywall_nuqi";
    public static string erect_attack_citywall_nuqi = "erect_attack_citywall_nuqi";
    public static string ballista2_level_factor = "ballista2_level_factor";
    public static string yz_destroy_com_build = "yz_destroy_com_build";
    public static string spearman_restrain_cavalry = "spearman_restrain_cavalry";
    public static string cavalry_restrain_melee = "cavalry_restrain_melee";
    public static string melee_restrain_spearman = "melee_restrain_spearman";
    public static string tsc_restrain_facity = "tsc_restrain_facity";
    public static string nc_restrain_facity = "nc_restrain_facity";
    public static string nujian_restrain_qibing = "nujian_restrain_qibing";
    public static string scout_attack_single_enemy = "scout_attack_single_enemy";
    public static string atk_factor_when_def_on_terrain = "atk_factor_when_def_on_terrain";
    public static string siege_factor = "siege_factor";
    public static string atk_attack_factor = "atk_attack_factor";
    public static string def_qibing_special_factor = "def_qibing_special_factor";
    public static string def_attack_factor = "def_attack_factor";
    public static string def_def_attack_factor = "def_def_attack_factor";
}

public class CaculatorConf
{
    /// <summary>
    /// Set once the config has been parsed, so later InitCreateConf calls change nothing. It stays
    /// false while the config text is empty, which lets a later call retry.
    /// </summary>
    static bool bInit = false;

    /// <summary>
    /// Built-in defaults used until InitCreateConf succeeds. Each one is overwritten from the
    /// config key of the matching name in CaculatorConfConst.
    /// </summary>
    public static int earningValue = 10;

    public static float eliteFactor = 1;

    public static float refrainFactor = 1;

    public static float catapultZoozFactor = 1f;

    public static float cacapultRoundFactor = 0.7f;

    public static float ballisaLevel1Factor = 0.5f;

    public static float ballisaLevel2Factor = 0.35f;

    public static float ballisaLevel3Factor = 0.25f;

    public static float ballisaLevel4Factor = 0.3f;

    /// <summary>
    /// Indexed directly by level. It is empty until loaded, so Ballista2LevelFactor returns 1 for
    /// every non-negative level before then.
    /// </summary>
    public static List<float> ballista2LevelFactor = new List<float>();

    public static float siegeAttackFactor = 0.1f;

    public static float spearmanVsCavalryFactor = 0.5f;

    public static float erectVsFacityFactor = 0.4f;

    public static float scoutVsCastle = 0.5f;

    public static float nuqiKillFactor = 2f;

    public static float increaseNuqiValOnRoundStart_Con = 0.1f;

    public static float increateCityHurtValOnRoundStart_Con = 0.01f;

    public static float comAttackCityWallNuqiVal = 0.05f;

    public static float erectAttackCityWallNuqiVal = 0.1f;

    public static float spearman_restrain_cavalry = 1.5f;

    public static float cavalry_restrain_melee = 1.5f;

    public static float melee_restrain_spearman = 1.5f;


    public static float tsc_restrain_facity = 1.2f;

    public static float nc_restrain_facity = 1.2f;

    public static float nujian_restrain_qibing = 2f;

    public static float scout_attack_single_enemy = 2f;

    public static float def_qibing_special_factor = 1.5f;

    /// <summary>
    /// Move cost and battle amend for units on a building, one instance for each side. Both start
    /// at 0 and are set from the nested config objects.
    /// </summary>
    public static TerrainAttrWithBuild terrainAttrWithBuildAttacker = new TerrainAttrWithBuild(0,0);

    public static TerrainAttrWithBuild terrainAttrWithBuildDefencer = new TerrainAttrWithBuild(0, 0);

    /// <summary>
    /// Keyed tables filled by ParseToDicVal, whose keys are ints cast from ForceType, CArmyType or
    /// terrain_type by the getters below. They start empty, so getters with a fixed fallback return
    /// it before loading, while the getters that read key 0 need the config loaded with a key 0
    /// entry.
    /// </summary>
    public static Dictionary<int, float> dictStrengthFactor = new Dictionary<int, float>();

    public static Dictionary<int, float> dictActionFactor = new Dictionary<int, float>();

    public static Dictionary<int, float> dictPriorityFactor = new Dictionary<int, float>();

    public static Dictionary<int, float> dictAttackNuqiVal = new Dictionary<int, float>();

    public static Dictionary<int, float> dictBeatbackNuqiVal = new Dictionary<int, float>();

    public static Dictionary<int, float> dictDefendNuqiVal = new Dictionary<int, float>();

    public static Dictionary<int, float> dictPincerNuqiVal = new Dictionary<int, float>();

    public static Dictionary<int, float> dictHitBuildingNuqiFactor = new Dictionary<int, float>();

    public static Dictionary<int, float> dictErectDestroyBuildingNuQi = new Dictionary<int, float>();

    public static Dictionary<int, float> dictAtk_factor_when_def_on_terrain = new Dictionary<int, float>();

    public static Dictionary<int, float> dictSiegeFactor = new Dictionary<int, float>();

    public static Dictionary<int, float> dictAttackfactor = new Dictionary<int, float>();

    public static Dictionary<int, float> dictDefAttackfactor = new Dictionary<int, float>();

    public static Dictionary<int, float> dictDefDefAttackfactor = new Dictionary<int, float>();


    public static void InitCreateConf() 
    {
        string data = string.Empty;

        if (BattleSimulator.IsSimulatorActive())
        {
            data = new GameConfigs.ConfigReaderInEditor().GetConfigText(ConfigTableName.CaculaotorConf);
        }
        else
        {
            data = new GameConfigs.OtherConfigurationReader().GetConfigText(ConfigTableName.CaculaotorConf);
        }

        // bInit is set before any value is parsed. If a read fails partway, fields assigned before
        // it keep their new values, and later calls will not retry.
        if (!bInit && data.Length > 0)
		{
			bInit = true;

			JsonData conf = JsonMapper.ToObject (data);

			// Each value is turned into text and parsed with int.Parse or float.Parse. Text that
			// does not parse throws and stops the load at that field, leaving the fields after it
			// at their defaults.
			earningValue = int.Parse (conf [CaculatorConfConst.earning_value].ToString());

			eliteFactor = float.Parse(conf [CaculatorConfConst.elite_factor].ToString ());

			refrainFactor = float.Parse(conf [CaculatorConfConst.refrain_factor].ToString ());

			catapultZoozFactor = float.Parse(conf [CaculatorConfConst.catapult_zooz_factor].ToString ());

			cacapultRoundFactor = float.Parse(conf [CaculatorConfConst.catapult_round_factor].ToString ());

			ballisaLevel1Factor = float.Parse(conf [CaculatorConfConst.ballisa_level1_factor].ToString ());

			ballisaLevel2Factor = float.Parse(conf [CaculatorConfConst.ballisa_level2_factor].ToString ());

			ballisaLevel3Factor = float.Parse(conf [CaculatorConfConst.ballisa_level3_factor].ToString ());

			ballisaLevel4Factor = float.Parse(conf [CaculatorConfConst.ballisa_level4_factor].ToString ());

            // This field is a JSON array, or its text as the stored table has it, so it is rebuilt
            // as a List<float> indexed by level rather than read as a single float.
            JsonData ballista2Data = conf[CaculatorConfConst.ballista2_level_factor];
            ballista2LevelFactor = JsonMapper.ToObject<List<float>>(ballista2Data.IsString ? ballista2Data.ToString() : ballista2Data.ToJson());

			siegeAttackFactor = float.Parse(conf [CaculatorConfConst.siege_attack_factor].ToString ());

			spearmanVsCavalryFactor = float.Parse(conf [CaculatorConfConst.spearman_vs_cavalry_factor].ToString ());

			erectVsFacityFactor = float.Parse(conf [CaculatorConfConst.erect_vs_facity_factor].ToString ());

			scoutVsCastle = float.Parse(conf [CaculatorConfConst.scout_vs_castle].ToString ());

			nuqiKillFactor = float.Parse(conf [CaculatorConfConst.nuqi_kill_factor].ToString ());
			comAttackCityWallNuqiVal = float.Parse(conf [CaculatorConfConst.com_attack_citywall_nuqi].ToString ());
			erectAttackCityWallNuqiVal = float.Parse(conf [CaculatorConfConst.erect_attack_citywall_nuqi].ToString ());

			increaseNuqiValOnRoundStart_Con = float.Parse(conf [CaculatorConfConst.increase_nuqival_onroundstart_con].ToString ());

			increateCityHurtValOnRoundStart_Con = float.Parse(conf [CaculatorConfConst.increate_cityhurtval_onroundstart_con].ToString ());

			// Both building sides are nested objects holding move_cost and battle_amend as
			// integers, for example {"move_cost": 2, "battle_amend": 10}.
			terrainAttrWithBuildAttacker.moveCost = int.Parse(conf [CaculatorConfConst.attacker_on_building] [CaculatorConfConst.move_cost].ToString ());

			terrainAttrWithBuildAttacker.battleAmend = int.Parse(conf [CaculatorConfConst.attacker_on_building] [CaculatorConfConst.battle_amend].ToString ());

			terrainAttrWithBuildDefencer.moveCost = int.Parse(conf [CaculatorConfConst.defencer_on_building] [CaculatorConfConst.move_cost].ToString ());

			terrainAttrWithBuildDefencer.battleAmend = int.Parse(conf [CaculatorConfConst.defencer_on_building] [CaculatorConfConst.battle_amend].ToString ());

			spearman_restrain_cavalry = float.Parse (conf [CaculatorConfConst.spearman_restrain_cavalry].ToString ());

			cavalry_restrain_melee = float.Parse (conf [CaculatorConfConst.cavalry_restrain_melee].ToString ());

			melee_restrain_spearman = float.Parse (conf [CaculatorConfConst.melee_restrain_spearman].ToString ());

			tsc_restrain_facity = float.Parse (conf [CaculatorConfConst.tsc_restrain_facity].ToString ());

			nc_restrain_facity = float.Parse (conf [CaculatorConfConst.nc_restrain_facity].ToString ());

			nujian_restrain_qibing = float.Parse (conf [CaculatorConfConst.nujian_restrain_qibing].ToString ());

			scout_attack_single_enemy = float.Parse (conf [CaculatorConfConst.scout_attack_single_enemy].ToString ());

            def_qibing_special_factor = float.Parse(conf[CaculatorConfConst.def_qibing_special_factor].ToString());

            // Each table arrives as an array of [key, value] pairs. Entries are added or replaced
            // but never cleared, so keys absent from the config keep whatever the table already
            // held.
            ParseToDicVal(conf[CaculatorConfConst.strength_factor], ref CaculatorConf.dictStrengthFactor);

			ParseToDicVal(conf [CaculatorConfConst.action_factor], ref CaculatorConf.dictActionFactor);

			ParseToDicVal(conf [CaculatorConfConst.priority_factor], ref CaculatorConf.dictPriorityFactor);

			ParseToDicVal(conf [CaculatorConfConst.attack_nuqi_val], ref CaculatorConf.dictAttackNuqiVal);

			ParseToDicVal(conf [CaculatorConfConst.beatback_nuqi_val], ref CaculatorConf.dictBeatbackNuqiVal);

			ParseToDicVal(conf [CaculatorConfConst.defend_nuqi_val], ref CaculatorConf.dictDefendNuqiVal);

			ParseToDicVal(conf [CaculatorConfConst.pincer_nuqi_val], ref CaculatorConf.dictPincerNuqiVal);

			ParseToDicVal(conf [CaculatorConfConst.nuqi_building_hit_factor], ref CaculatorConf.dictHitBuildingNuqiFactor);

			ParseToDicVal(conf [CaculatorConfConst.yz_destroy_com_build], ref CaculatorConf.dictErectDestroyBuildingNuQi);

			ParseToDicVal(conf [CaculatorConfConst.atk_factor_when_def_on_terrain], ref CaculatorConf.dictAtk_factor_when_def_on_terrain);

			ParseToDicVal(conf [CaculatorConfConst.siege_factor], ref CaculatorConf.dictSiegeFactor);

			ParseToDicVal(conf [CaculatorConfConst.atk_attack_factor], ref CaculatorConf.dictAttackfactor);

			ParseToDicVal(conf [CaculatorConfConst.def_attack_factor], ref CaculatorConf.dictDefAttackfactor);

			ParseToDicVal(conf [CaculatorConfConst.def_def_attack_factor], ref CaculatorConf.dictDefDefAttackfactor);
		}
	}

	/// <summary>
	/// Levels 1 to 4 map to the four ballisa fields, and any other level, such as 0 or 5, returns
	/// 1.
	/// </summary>
	public static float BallistaLevelFactor(int level)
	{
		float factor = 1;

		switch (level) {
		case 1:
			factor = ballisaLevel1Factor;
			break;
		case 2:
			factor = ballisaLevel2Factor;
			break;
		case 3:
			factor = ballisaLevel3Factor;
			break;
		case 4:
			factor = ballisaLevel4Factor;
			break;
		}

		return factor;
	}

    /// <summary>
    /// Uses the level itself as the list index, so level 0 reads the first entry. With a loaded
    /// list of three entries, level 2 returns the third entry and level 3 or higher returns 1.
    /// </summary>
    public static float Ballista2LevelFactor(int level)
    {
        if (level > ballista2LevelFactor.Count - 1)
        {
            return 1f;
        }

        return ballista2LevelFactor[level];
    }

	/// <summary>
	/// Absent ForceType keys give 0 here and in ActionFactor, while PriorityFactor falls back to 1.
	/// </summary>
	public static float StrengthFactor(ForceType fType)
	{
		float val = 0;

		if (CaculatorConf.dictStrengthFactor.ContainsKey ((int)fType)) {
			val = CaculatorConf.dictStrengthFactor[(int)fType];
		}

		return val;
	}

	public static float ActionFactor(ForceType fType)
	{
		float val = 0;

		if (CaculatorConf.dictActionFactor.ContainsKey ((int)fType)) {
			val = CaculatorConf.dictActionFactor[(int)fType];
		}

		return val;
	}

	public static float PriorityFactor(ForceType fType)
	{
		float val = 1;

		if (CaculatorConf.dictPriorityFactor.ContainsKey ((int)fType)) {
			val = CaculatorConf.dictPriorityFactor[(int)fType];
		}

		return val;
	}



	/// <summary>
	/// Falls back to 1 for army types without an entry, so multiplying by the result leaves a value
	/// unchanged.
	/// </summary>
	public static float BuildingHitNuqiFactor(CArmyType army_type)
	{
		float val = 1.0f;

		if (CaculatorConf.dictHitBuildingNuqiFactor.ContainsKey ((int)army_type)) {
			val = CaculatorConf.dictHitBuildingNuqiFactor [(int)army_type];
		}

		return val;
	}

	/// <summary>
	/// Looks up the base value for the army type, which is 0 when absent, and scales it. A table
	/// value of 0.2 with a factor of 1.5 gives 0.3.
	/// </summary>
	public static float AttackNuqiVal(CArmyType army_type, float factor = 1)
	{
		float val = 0.0f;

		if (CaculatorConf.dictAttackNuqiVal.ContainsKey ((int)army_type)) {
			val = CaculatorConf.dictAttackNuqiVal [(int)army_type];
		}

		return val * factor;
	}

	/// <summary>
	/// The beat-back, defend and pincer values all fall back to 0 for army types without an entry.
	/// </summary>
	public static float BeatBackNuqiVal(CArmyType army_type)
	{
		float val = 0.0f;

		if (CaculatorConf.dictBeatbackNuqiVal.ContainsKey ((int)army_type)) {
			val = CaculatorConf.dictBeatbackNuqiVal [(int)army_type];
		}

		return val;
	}

	public static float DefendNuqiVal(CArmyType army_type)
	{
		float val = 0.0f;

		if (CaculatorConf.dictDefendNuqiVal.ContainsKey ((int)army_type)) {
			val = CaculatorConf.dictDefendNuqiVal [(int)army_type];
		}

		return val;
	}

	public static float PincerNuqiVal(CArmyType army_type)
	{
		float val = 0.0f;

		if (CaculatorConf.dictPincerNuqiVal.ContainsKey ((int)army_type)) {
			val = CaculatorConf.dictPincerNuqiVal [(int)army_type];
		}

		return val;
	}

	/// <summary>
	/// Keyed by terrain type, and terrains without an entry give 1.
	/// </summary>
	public static float GetAttackFactorWhenDefonTerrain(terrain_type tt)
	{
		float val = 1.0f;

		int key = (int)tt;

		if (CaculatorConf.dictAtk_factor_when_def_on_terrain.ContainsKey (key)) {
			val = CaculatorConf.dictAtk_factor_when_def_on_terrain [key];
		}

		return val;
	}

	/// <summary>
	/// Reads key 0 first as the default, so the loaded siege table must contain key 0; without it
	/// the dictionary indexer throws even when the requested type has its own entry. With the table
	/// {0: 1.0, 5: 1.3}, a type whose int value is 5 gets 1.3 and every other type gets 1.0.
	/// </summary>
	public static float GetSiegeAttackFactor(CArmyType type)
	{
		int key = (int)type;

		float val = CaculatorConf.dictSiegeFactor[0];

		if (CaculatorConf.dictSiegeFactor.ContainsKey (key)) {
			val = CaculatorConf.dictSiegeFactor [key];
		}

		return val;
	}

	public static float GetAttackFactor(CArmyType type)
	{
		int key = (int)type;

		// Key 0 of atk_attack_factor is the default; the two methods below fall back to key 0 of
		// their own tables.
		float val = CaculatorConf.dictAttackfactor[0];

		if (CaculatorConf.dictAttackfactor.ContainsKey (key)) {
			val = CaculatorConf.dictAttackfactor [key];
		}

		return val;
	}

	/// <summary>
	/// Same key 0 rule as GetSiegeAttackFactor, applied here to def_attack_factor and below to
	/// def_def_attack_factor.
	/// </summary>
	public static float GetDefAttackFactor(CArmyType type)
	{
		int key = (int)type;

		float val = CaculatorConf.dictDefAttackfactor[0];

		if (CaculatorConf.dictDefAttackfactor.ContainsKey (key)) {
			val = CaculatorConf.dictDefAttackfactor [key];
		}

		return val;
	}

	public static float GetDefDefAttackFactor(CArmyType type)
	{
		int key = (int)type;

		float val = CaculatorConf.dictDefDefAttackfactor[0];

		if (CaculatorConf.dictDefDefAttackfactor.ContainsKey (key)) {
			val = CaculatorConf.dictDefDefAttackfactor [key];
		}

		return val;
	}

	/// <summary>
	/// data must be an array of two-element arrays whose first element parses as int and second as
	/// float. For [[1, 0.5], [2, 0.8], [1, 0.6]], key 1 ends at 0.6 and key 2 at 0.8, because a
	/// repeated key overwrites the earlier value. An empty array changes nothing.
	/// </summary>
	static void ParseToDicVal(JsonData data, ref Dictionary<int, float> dictVal)
	{
		for (int i = 0; i < data.Count; i++) {

			JsonData valData = data [i];

			int key = int.Parse (valData [0].ToString ());
			
			float val = float.Parse (valData [1].ToString ());

			dictVal [key] = val;
		}
	}
}


/// <summary>
/// Overloads that choose the factor handed to Caculator and return the results through the ref
/// parameters.
/// </summary>
public class CaculatorEx
{
    public static void CaculateHurtValue(ArmyUnit attacker, ArmyUnit defencer, float fRandom, ref float attackHurtValue, ref float selfHurtValue)
    {
        // The first two overloads take the factor from the attacker's nuQiSkill and make the same
        // Caculator call.
        float factor = attacker.nuQiSkill.attackValueFactor;
        Caculator.CaculateHurtValue (attacker, defencer, fRandom, ref attackHurtValue, ref selfHurtValue, factor);
    }

    public static void CaculateHurtValue(ArmyUnit attacker, ArmyUnit defencer,float fRandom,float attackerNuqiVal, ref float attackHurtValue, ref float selfHurtValue)
	{
        float factor = attacker.nuQiSkill.attackValueFactor;
        Caculator.CaculateHurtValue(attacker, defencer, fRandom, ref attackHurtValue, ref selfHurtValue, factor);
	}

    /// <summary>
    /// Doubles the factor once the attacker's nuqi value reaches 1, so 1.0 gives 2 and 0.99 gives
    /// 1. The ballista factor is passed on to a different Caculator overload.
    /// </summary>
    public static void CaculateHurtValue(ArmyUnit attacker, ArmyUnit defencer, float fRandom, float attackerNuqiVal, float ballistaAttackFactor, ref float attackHurtValue, ref float selfHurtValue)
    {
        float factor = attackerNuqiVal >= 1 ? 2 : 1;

        Caculator.CaculateHurtValue(attacker, defencer, fRandom, factor, ballistaAttackFactor, ref attackHurtValue, ref selfHurtValue);
    }
}
