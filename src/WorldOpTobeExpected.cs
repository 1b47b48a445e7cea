/*
 * Clickable marker: Start scales it to 0.7 and adds a collider; each click bounces it outward,
 * plays a sound and fades the panel in.
 */
using UnityEngine;

/// <summary>
/// To be expected.
/// </summary>
public class WorldOpTobeExpected : MonoBehaviour
{
	[HideInInspector]
	public GameObject panel;

	private Transform cacheTrans;

	// Use this for initialization
	void Start ()
	{
		cacheTrans = this.transform;
		cacheTrans.localScale = 0.7f * Vector3.one;
		BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
		boxCollider.center = new Vector3(0, 0.5f, 0);
	}

	void OnClick()
	{
		// Pushes 0.2 units farther from the world origin, e.g. distance 5 to 5.2, then back.
		TweenPosition tp = TweenPosition.Begin(gameObject, 0.06f, this.transform.position.normalized * (this.transform.position.magnitude + 0.2f), true);
		tp.from = this.transform.position;
		tp.style = UITweener.Style.PingPongOnce;
		AudioManager.Play("choose_building", null, 0f);
		if(!NGUITools.GetActive(panel))
		{
			NGUITools.SetActive(panel, true);
		}

		TweenAlpha.Begin(panel, 1, 1).from = 0;
	}
}
