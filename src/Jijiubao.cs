/*
 * Plays a first-aid pack: sets the Animator "trans" flag, then after the delay plays the sound and
 * effect and refreshes the unit's life bar, number and soldiers. It then hides its renderer and
 * shadow, waits 1s, calls the handler and sets _finish.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 急救包播放
/// </summary>
public class Jijiubao : MonoBehaviour {

	public GameObject shadowPlane;
	
	protected bool _finish;

	public void Play(BaseBehavior behavior, TriData data, OnVoidHandler handler = null, float delay = 0)
	{
		_finish = false;

		GetComponent<Animator>().SetBool("trans", true);
		StartCoroutine(InternalPlay(behavior, data, handler, delay));
	}

	IEnumerator InternalPlay(BaseBehavior behavior, TriData data, OnVoidHandler handler, float delay)
	{
		yield return new WaitForSeconds(delay);
		
		AudioManager.Play("yiliaobao");
		BattleEffectManager.Instance().PlayEff("jijiubao_Pre", transform.position, 1.0f,0, 1.4f);

		behavior.UpdateLifeBar(0);
		behavior.ShowDamage((int)data.GetInfluenceValue(), 1.0f);

		behavior.adapter.ReAdapterSoldiers();
		gameObject.GetComponentInChildren<Renderer>().enabled = false;
		shadowPlane.SetActive(false);

		yield return new WaitForSeconds(1f);
		
		if (handler != null) {
			handler.Invoke();
		}

		_finish = true;
		// Destroying the parent removes the whole pack object, this component included.
		Destroy(transform.parent.gameObject);
	}

	IEnumerator WaittingforFinished()
	{
		while (true) {
			if (_finish) {
				break;
			}
			yield return null;
		}
	}
}
