/*
 * Drives a cannon unit in a tower through its own Animator, a child base Animator and a child
 * barrel transform found by name. While idle the whole cannon keeps yawing by random amounts in a
 * self-repeating iTween loop. Firing first tilts the barrel, then fires through the base class;
 * the fire flags stay set during the shell's flight and are cleared on hit, when the barrel is
 * also swung back.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class PaoInTower : ObjectInTower {
	
	private Animator paoguan_ani;
	private Animator dizuo_ani;
	private Transform paoguan;
	
	private void Awake ()
	{
		paoguan_ani = GetComponent<Animator> ();
		
		// Only direct children are checked, and if several names match, the last one wins.
		for(int i = 0; i < paoguan_ani.transform.childCount; i++)
		{
			Transform child = paoguan_ani.transform.GetChild(i);
			
			if(child.name.Contains("paokou"))
			{
				paoguan = child ;
			}
			
			if(child.name.Contains("dizuo"))
			{
				dizuo_ani = child.GetComponent<Animator>() ;
			}
		}

		// Starts the idle loop; it does nothing when no barrel child was found.
		PaokouIdle ();
	}
	
	public override void OnPreOut ()
	{
		if(paoguan_ani != null)
		{
			paoguan_ani.SetBool("fire", true);
        }
		if(dizuo_ani != null)
		{
			dizuo_ani.SetBool("fire", true);
		}

		base.OnPreOut ();
	}
	
	public override void OnAftOut()
	{
		if (paoguan_ani != null)
		{
			paoguan_ani.SetBool ("fire", false);
		}

		if (dizuo_ani != null)
		{
			dizuo_ani.SetBool("fire", false);
		}

		//炮口回归准备
		if (paoguan != null)
		{
			// Resets the barrel's local z tilt, which PreFire set to -30, over 0.5 seconds.
			iTween.RotateTo (paoguan.gameObject, iTween.Hash ("z", 0, "time", 0.5f, "islocal", true, "oncomplete", "PaokouIdle"));
		}


		base.OnAftOut ();
	}

	/// <summary>
	/// 炮口闲置动画
	/// </summary>
	public void PaokouIdle()
	{
		if (paoguan != null)
		{
			// The int overload of Random.Range excludes its upper bound, so the delay is a whole 2
			// to 5 seconds.
			float delay = Random.Range (2, 6);
		
			// Random.Range(-1, 2) yields -1, 0 or 1, so the turn goes positive one time in three
			// and negative otherwise.
			int flag = Random.Range(-1, 2) > 0 ? 1 : -1;

			// Adds 15 to 89 degrees of yaw to the whole cannon, and its oncomplete calls this
			// method again, so the loop repeats.
			iTween.RotateAdd (gameObject.gameObject, iTween.Hash ("y", Random.Range (15, 90) * flag, "time", 0.8f, "delay", delay, "oncomplete", "PaokouIdle", "oncompletetarget", gameObject, "easetype", iTween.EaseType.linear));
		
		}
	}
	
	public override void PreFire ()
	{
		if (paoguan != null)
		{
			iTween.RotateTo (paoguan.gameObject, iTween.Hash ("z", -30, "time", 0.3f, "oncomplete", "RotateFinish", "oncompletetarget", gameObject, "islocal", true));
		}
		else
		{
			base.PreFire ();
		}
	}
	
	public void RotateFinish()
	{
		// Calls the base PreFire rather than this override so the tilt is not started again; the
		// base then calls Fire.
		base.PreFire ();
	}
}
