/*
 * Gives a model one of three team materials by camp and then drives shader properties on the
 * material it gets back: selection, flashing, an outer rim and a freeze effect. Every setter
 * writes to Mat, which is only set by ChangeMaterial; Awake calls ChangeMaterial first so Mat
 * exists before any setter runs. Each FixedUpdate then moves the freeze amount toward its upper or
 * lower bound and writes it to the shader.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SoldierModelUIControl : MonoBehaviour
{
	/// <summary>
	/// Holds the material that the renderer reports after the last ChangeMaterial call.
	/// </summary>
	protected Material Mat;
	public Material hongMaterial;
	public Material lanMaterial;
	public Material lvMaterial;
	private bool _isDeplete;

	protected float depleteFreezeBot;
	protected float depleteFreezeAmount;
	/// <summary>
	/// The freeze amount always stays between depleteFreezeBot (default 0) and this value.
	/// </summary>
	protected float depleteFreezeTop = 0.4f;
	public float depleteFreezeSpeed = 1f;
	protected bool depleteFreezeForward = true;

	private void Awake ()
	{
		this.ChangeMaterial (this.lanMaterial);
	}

	public void SetOpposeOnEditor (CampBelongType belongType)
	{
		this.SetOppose (belongType);
	}

	public void SetOppose (CampBelongType belongType)
	{
		// Enemy uses hongMaterial if it is assigned, and Succor uses lvMaterial if it is assigned.
		// Any other camp, or a camp whose material is null, falls back to lanMaterial. If that is
		// null too, Mat stays as it was. For example, an enemy with no hongMaterial gets
		// lanMaterial.
		if (belongType == CampBelongType.Camp_Enemy && null != this.hongMaterial) {
			this.ChangeMaterial (this.hongMaterial);
		} else if (belongType == CampBelongType.Camp_Succor && null != this.lvMaterial) {
			this.ChangeMaterial (this.lvMaterial);
		} else if (null != this.lanMaterial) {
			this.ChangeMaterial (this.lanMaterial);
		}
	}

	private void ChangeMaterial (Material m)
	{
		// In the Windows editor outside play mode, sharedMaterial is used so that no per-object
		// material copy is created in edit mode. Changes then apply to the shared asset.
		if (Application.platform == RuntimePlatform.WindowsEditor && !Application.isPlaying) {
			renderer.sharedMaterial = m;
			this.Mat = renderer.sharedMaterial;
		} else {
			renderer.material = m;
			this.Mat = renderer.material;
		}
	}

	public void SetOppose (Color marker, float strenth)
	{
		this.Mat.SetInt ("_Effect", 1);
		this.Mat.SetColor ("_Marker", marker);
		this.Mat.SetFloat ("_Strenth", strenth);
	}

	public void Select (bool select)
	{
		// Deselecting only clears _Select and leaves the last color and speed on the material.
		this.Mat.SetInt ("_Select", select ? 1 : 0);
		if (select) {
			this.Mat.SetColor ("_SelectColor", new Color (0.512f, 0.512f, 0.512f, 1f));
			this.Mat.SetFloat ("_Speed", 6f);
		}
	}

	public void Splash (bool splash, Color cl, float speed)
	{
		this.Mat.SetInt ("_Select", splash ? 1 : 0);
		if (splash) {
			this.Mat.SetColor ("_SelectColor", cl);
			this.Mat.SetFloat ("_Speed", speed);
		}
	}

	public void OutRimSplash (Color mc, Color rc, Color bc, float s, float radius)
	{
		this.Mat.SetFloat ("_OuterRimSplash", 1f);
		this.Mat.SetColor ("_RimMainColor", mc);
		this.Mat.SetColor ("_RimColor", rc);
		this.Mat.SetColor ("_RimBlinkColor", bc);
		this.Mat.SetFloat ("_RimBlinkStrenth", s);
		this.Mat.SetFloat ("_RimWidth", radius);
	}

	public void OutRimSplashClose ()
	{
		this.Mat.SetFloat ("_OuterRimSplash", 0);
	}

	public static void Select (GameObject o, bool select)
	{
		// Reading materials gives each renderer its own instances. GetComponentsInChildren skips
		// inactive children here.
		Renderer[] components = o.GetComponentsInChildren<Renderer> ();
		foreach (Renderer child in components) {
			Material[] materials = child.materials;
			foreach (Material material in materials) {
				material.SetInt ("_Select", select ? 1 : 0);
				if (select) {
					material.SetColor ("_SelectColor", new Color (0.512f, 0.512f, 0.512f, 1f));
					material.SetFloat ("_Speed", 6f);
				}
			}
		}
	}

	public void Deplete (bool deplete)
	{
		this._isDeplete = deplete;
		this.Mat.SetFloat ("_Limit", deplete ? 1 : 0);
		this.Mat.SetColor ("_LimitColor", new Color (0.512f, 0.512f, 0.512f, 1f));
	}

	public bool IsDeplete ()
	{
		return this._isDeplete;
	}

	public void Deplete (bool deplete, float freezeBot, float freezeTop, bool forward)
	{
		depleteFreezeTop = freezeTop;
		depleteFreezeBot = freezeBot;
		depleteFreezeForward = forward;
		// Forward starts at the bottom bound and rises toward the top; backward starts at the top
		// bound and falls toward the bottom.
		depleteFreezeAmount = depleteFreezeForward ? freezeBot : freezeTop;
		this.Mat.SetFloat ("_Limit", deplete ? 1 : 0);
		this.Mat.SetFloat ("_FreezePosBot", depleteFreezeBot);
	}

	void FixedUpdate ()
	{
		UpdateDeplete ();
	}

	void UpdateDeplete ()
	{
		// Closes a fraction of the remaining gap each step. With amount 0, top 0.4, speed 1 and a
		// step of 0.02, the result is 0 + 0.4 × 0.02 = 0.008.
		depleteFreezeAmount = Mathf.Lerp (depleteFreezeAmount, depleteFreezeForward ? depleteFreezeTop : depleteFreezeBot,
			Time.deltaTime * depleteFreezeSpeed);
		depleteFreezeAmount = Mathf.Clamp (depleteFreezeAmount, depleteFreezeBot, depleteFreezeTop);
		Mat.SetFloat ("_FreezePosTop", depleteFreezeAmount);
	}

	[ContextMenu("Freeze")]
	public void Freeze ()
	{
		// Reuses the current bounds and only sets the direction.
		Deplete (true, depleteFreezeBot, depleteFreezeTop, true);
	}

	[ContextMenu("Un Freeze")]
	public void UnFreeze ()
	{
		Deplete (true, depleteFreezeBot, depleteFreezeTop, false);
	}
}
