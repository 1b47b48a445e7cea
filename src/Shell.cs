/*
 * Spawns, flies and retires tower projectiles. Emit and Throw take a prefab from the pool or from
 * Resources, attach a fresh Shell carrying the hit callback and its data, and move it with iTween,
 * straight or along a raised three-point arc. When the tween ends, iTween calls OnHit, which runs
 * the callback, removes the shell at once or after a delay depending on its type, and may play a
 * ground effect. Disabling or despawning a shell drops its callback and coroutines, so a reused
 * object cannot report an old hit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Shell : MonoBehaviour {

	/// <summary>
	/// Maps each shell type to its prefab name, used as the pool key and as the Resources file
	/// name; types absent here throw KeyNotFoundException in InstantiateShell.
	/// </summary>
	static Dictionary<ShellType, string> shell_prefab_name = new Dictionary<ShellType, string>(){
		{ShellType.GaoTa , "shell_gaota_1"},
		{ShellType.GaoTa_2 , "shell_gaota_2"},
		{ShellType.GaoTa_3 , "shell_gaota_3"},
		
		{ShellType.Jian_1, "shell_jian_1"},
		{ShellType.Jian_2, "shell_jian_2"},
		{ShellType.Jian_3, "shell_jian_3"},
		
		{ShellType.HuoJian_1, "shell_huojian_1"},
		{ShellType.HuoJian_2, "shell_huojian_2"},
		{ShellType.HuoJian_3, "shell_huojian_3"},
		
		{ShellType.NuPao_1, "shell_nupao_1"},
		{ShellType.NuPao_2, "shell_nupao_2"},
		{ShellType.NuPao_3, "shell_nupao_3"},
		
		{ShellType.Paodan_1, "shell_paodan_1"},
		{ShellType.Paodan_2, "shell_paodan_2"},
		{ShellType.Paodan_3, "shell_paodan_3"},
		
		{ShellType.HuoPaodan_1, "shell_huopaodan_1"},
		{ShellType.HuoPaodan_2, "shell_huopaodan_2"},
		{ShellType.HuoPaodan_3, "shell_huopaodan_3"},
		
		{ShellType.Toushi_1, "shell_toushi_1"},
		{ShellType.Toushi_2, "shell_toushi_2"},
		{ShellType.Toushi_3, "shell_toushi_3"},
		
		{ShellType.NuJian_1, "shell_nujian_1"},
		{ShellType.NuJian_2, "shell_nujian_2"},
		{ShellType.NuJian_3, "shell_nujian_3"}
	};

	public OnVoidHandler<object> hit_taget;
	public object data;
	public ShellType type;

	public void SetHitCallBack(OnVoidHandler<object> call, object d)
	{
		hit_taget = call;
		data = d;
	}

	public void OnDespawned()
	{
		// Dropping the callback means a pooled object reused later cannot call back into an
		// earlier attack.
		hit_taget = null;
		StopAllCoroutines ();
	}

	public void OnDisable()
	{
		// DestroyShell deactivates the object first, which runs this and stops a DestroyShellDelay
		// still pending.
		hit_taget = null;
		StopAllCoroutines ();
	}
	
	public void OnHit()
	{
		if (hit_taget != null)
		{
			hit_taget (data);
		}
		
		// The match is by name, so Jian, HuoJian and NuJian all stay visible for two seconds
		// before removal.
		if (type.ToString().Contains("Jian"))
		{
			StartCoroutine(DestroyShellDelay(2f));
		}
		else
		{
			DestroyShell();

			// GaoTa matches GaoTa, GaoTa_2 and GaoTa_3; HuoPaodan also contains Paodan, so it
			// plays this effect and the explosion below.
			if(type.ToString().Contains("Toushi") || type.ToString().Contains("Paodan") || type.ToString().Contains("GaoTa") ){
				if (BattleEffectManager.Instance() != null)
					BattleEffectManager.Instance().PlayEff("tsc_dimianshouji_Pre",
					                                       new Vector3(transform.position.x, 0.2f, transform.position.z),
					                                       1f, 0, 1.4f);
			}

			if(type.ToString().Contains("HuoPaodan"))
			{
				if (BattleEffectManager.Instance() != null)
					BattleEffectManager.Instance().PlayEff("bz",
					                                       new Vector3(transform.position.x, 0.2f, transform.position.z),
					                                       1f, 0, 1.4f);
			}
	    }
	}
	
	public void DestroyShell()
	{
		gameObject.SetActive (false);
		
		// With a pool, the Shell component is removed before the object goes back, because Emit
		// and Throw add a new one at each spawn; without one, the whole object is destroyed.
		if (Scene.GetPool() != null)
		{
			NGUITools.Destroy(this);
			Scene.DespawnPoolItem(transform);
		}
		else
		{
			NGUITools.DestroyImmediate(gameObject);
		}
	}
	
	IEnumerator DestroyShellDelay(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		DestroyShell ();
	}

	/// <summary>
	/// 发射类型炮弹
	/// </summary>
	/// <returns>The emit.</returns>
	/// <param name="type">Type.</param>
	/// <param name="from">From.</param>
	/// <param name="to">To.</param>
	/// <param name="on_hit">On hit.</param>
	/// <param name="speed">Speed.</param>
	public static Shell Emit(ShellType type, Vector3 from, Vector3 to, OnVoidHandler<object> on_hit, object data, float speed = 10.0f, iTween.EaseType ease = iTween.EaseType.linear)
	{
		GameObject go = InstantiateShell(type);
		go.transform.position = from;
		
		Shell shell = go.AddComponent<Shell>();
	    shell.type = type;
		shell.hit_taget = on_hit;
		shell.data = data;
		
		// Facing the target first means the tween starts pointing along its path; lookahead then
		// keeps it turned as it moves.
		go.transform.LookAt(to);

		iTween.MoveTo(go , iTween.Hash("position", to, "speed", speed, "orienttopath", true, "oncomplete", "OnHit", "easetype", ease, "lookahead", 1f));
		
		return shell;
	}
	
	/// <summary>
	/// 投掷类型炮弹
	/// </summary>
	/// <returns>The throw.</returns>
	/// <param name="type">Type.</param>
	/// <param name="from">From.</param>
	/// <param name="to">To.</param>
	/// <param name="on_hit">On hit.</param>
	/// <param name="speed">Speed.</param>
	/// <param name="height">Height.</param>
	public static Shell Throw(ShellType type, Vector3 from, Vector3 to, OnVoidHandler<object> on_hit, object data, float speed = 10.0f, float height = 0.2f, iTween.EaseType ease = iTween.EaseType.linear)
	{
		GameObject go = InstantiateShell(type);
		go.transform.position = from;
		
		Shell shell = go.AddComponent<Shell>();
		shell.hit_taget = on_hit;
        shell.type = type;
		shell.data = data;

		Vector3[] path = GetShellThrowPath (from, to, height);
		
		// Facing the raised middle point points the shell upward along the arc at launch.
		go.transform.LookAt(path [1]);

		iTween.MoveTo(go , iTween.Hash("position", to, "speed", speed, "orienttopath", true, "oncomplete", "OnHit", "easetype", ease, "path", path));
		
		return shell;
	}

	/// <summary>
	/// 获取投掷弹道曲率参数
	/// </summary>
	/// <returns>The shell throw path.</returns>
	/// <param name="from">From.</param>
	/// <param name="to">To.</param>
	/// <param name="height">Height.</param>
	public static Vector3[] GetShellThrowPath(Vector3 from, Vector3 to, float height = 0.2f)
	{
		Vector3[] path = new Vector3[3];
		
		path[0] = from;
		
		// The middle point is the plain midpoint lifted by height: from (0,0,0) to (4,0,2) with
		// height 0.2 it is (2,0.2,1).
		path[1] = from * 1 / 2 + to * 1 / 2;
		
		path[1] += Vector3.up * height;
		
		path[2] = to;

		return path;
	}

	/// <summary>
	/// 根据发射类型获取对应炮弹对象
	/// </summary>
	/// <returns>The shell.</returns>
	/// <param name="type">Type.</param>
	public static GameObject InstantiateShell(ShellType type)
	{
		// Pooled spawns are looked up by prefab name; otherwise the prefab is loaded from the
		// Items folder under the model root and instantiated.
		if (Scene.GetPool() != null)
		{
			return Scene.GetPool().Spawn(shell_prefab_name[type]).gameObject;
		}
		else
		{
			string path = PathConst.ResModelRoot + "Items/";
			return Instantiate(Resources.Load(path + shell_prefab_name[type]) as GameObject) as GameObject;
		}
    }
}
