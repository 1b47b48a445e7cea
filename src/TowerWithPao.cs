/*
 * Adds a PaoInTower to each cannon animator in the tower and links it back to this tower.
 */
using UnityEngine;

public class TowerWithPao : TowerMono {
	
	public Animator[] animators;

	public override void Awake ()
	{
		base.Awake ();

		// Animators set in the inspector take priority; only an empty list falls back to every
		// Animator in the children.
		if (animators == null || animators.Length <= 0)
		{
			animators = GetComponentsInChildren<Animator> ();
		}

		in_tower_objects = new PaoInTower[animators.Length];
		
		for(int i = 0; i < animators.Length; i++)
		{
			// AddMissingComponent reuses a PaoInTower already present instead of adding a second.
			in_tower_objects[i] = NGUITools.AddMissingComponent<PaoInTower>(animators[i].gameObject);
			in_tower_objects[i].tower = this;
		}
	}
}
