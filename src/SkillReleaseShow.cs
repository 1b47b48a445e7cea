/*
 * Static helpers that spawn pooled skill effects by name, either parented at an anchor with zeroed
 * local position and rotation, or at a world position. Each effect is returned to the pool after
 * 2.5s. The class is not a MonoBehaviour, so the delayed despawn runs as a Task on BattleManager.
 */
using System.Collections;
using UnityEngine;

public class SkillReleaseShow
{
	public static void DoReleaseAttackSkill(FightAttribute fa, Transform transAnchor)
	{
		string skillname = BattleUtil.GetCommonReleasedSkill(fa);
		ReleaseSkillLocal(skillname, transAnchor);
	}
	
	public static void DoReleaseStrikeAttackSkill(FightAttribute fa, Transform transAnchor)
	{
		string skillname = BattleUtil.GetStrikeReleaseSkill(fa);
		ReleaseSkillLocal(skillname, transAnchor);
	}
	
	public static void DoReleaseStrikeAttackSkill(FightAttribute fa, Vector3 pos, Vector3 forward)
	{
		string skillname = BattleUtil.GetStrikeReleaseSkill(fa);
		Transform eff = Scene.GetPool().Spawn(skillname);
		if (eff == null)
			return;
		eff.position = pos;
		eff.forward = forward;
		new Task(BattleManager.Instance(), Despawn(eff, 2.5f));
	}

	public static void DoReleaseCommonSkill(string skillName, Vector3 pos)
	{
		// An empty skill name spawns nothing, and a null spawn result is ignored.
		if (skillName != string.Empty) {
			Transform skill = Scene.GetPool().Spawn(skillName);
			if (skill != null) {
				skill.position = pos;
				Scene.GetPool().Despawn(skill, 2.5f, Scene.GetPool().transform);
			}
		}
	}

	private static void ReleaseSkillLocal(string skillName, Transform transAnchor)
	{
		if (skillName != string.Empty) {
			Transform skill = Scene.GetPool().Spawn(skillName, transAnchor);
			if (skill != null) {
				skill.localPosition = Vector3.zero;
				skill.localRotation = Quaternion.identity;
				new Task(BattleManager.Instance(), Despawn(skill, 2.5f));
			}
		}
	}

	private static IEnumerator Despawn(Transform trans, float delay)
	{
		yield return new WaitForSeconds(delay);
		// Skips effects that are already destroyed or no longer parented.
		if (trans != null && trans.parent != null) {
			Scene.GetPool().Despawn(trans, Scene.GetPool().transform);
		}
	}
}
