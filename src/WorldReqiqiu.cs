/*
 * Flies an object, with the main camera riding on it, around the planet between random open
 * islands. Start hides MiEntry and every Default-layer UIPanel except OpPanel, and turns off touch
 * handling and the camera's UICamera. Each FixedUpdate moves along the chord between two island
 * points, projects the position onto a sphere of the given radius, and eases the rotation toward
 * the direction of travel. Reaching the end of a leg starts a new one.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldReqiqiu:MonoBehaviour
{
	List<int> planetIDs;
	public float radius = 33;
	public float rotateAngle = 51;
	float speed = 0.2f;
	float rotateSmooth = 0.6f;
	float lerpTime;

	Transform trans;
	Vector3 target_pos;
	Vector3 origin_pos;
	Vector3 source_pos;
	float dis;
	float time_begin;
	float time_elapsed;

	Quaternion expectQuat;
	float rotateTime;
	bool bFirst = true;

	Transform cam;
	TouchesHandler touch;

	void Start ()
	{
		MiEntry mie = FindObjectOfType<MiEntry>();
		if (mie!=null)
		{
			NGUITools.SetActive(mie.gameObject,false);
		}
		UIPanel[] pls = FindObjectsOfType<UIPanel>();
		int layer = LayerMask.NameToLayer("Default");
		foreach (var pl in pls)
		{
			if (pl.gameObject.layer == layer)
			{
				if (pl.name.Equals("OpPanel"))
					continue;
				NGUITools.SetActive(pl.gameObject,false);
			}
		}
		TouchesHandler.enablePanel = false;

		touch = FindObjectOfType<TouchesHandler>();
		if (touch != null)
		{
			touch.gameObject.SetActive(false);
		}
		if (Camera.main != null)
		{
			cam = Camera.main.transform;
		}
		cam.gameObject.GetComponent<UICamera>().enabled = false;
		// Shares the open-planet list built by WorldPlanetUtil.Init, so it needs at least one
		// entry for the random pick.
		planetIDs = DataManager.Instance().worldOpenPlanets;
		trans = this.transform;
		expectQuat = trans.rotation;
		target_pos = GetRadomPosition();
		// The first leg heads to the home island, because BeginMove asks GetRadomPosition to
		// consider home while bFirst is still set.
		BeginMove();
		UpdateTrans();
	}

	void BeginMove()
	{
		origin_pos = target_pos;
		source_pos = origin_pos;
		target_pos = GetRadomPosition(true);

		time_begin = Time.time;
		time_elapsed = 0;
		rotateTime = 0;

		dis = Vector3.Distance(origin_pos,target_pos);
		// Targets closer than 0.1 are picked again when more than one island is open; otherwise the
		// distance is held at 0.1. Either way the flight never has to divide by a near-zero distance.
		if (dis < 0.1f)
		{
			if (planetIDs.Count > 1)
				BeginMove ();
			else
				dis = 0.1f;
		}
	}
	void FixedUpdate()
	{
		time_elapsed = Time.time - time_begin;

		float s = time_elapsed * speed;

		// Travel runs at 0.2 units per second along the chord, so a leg of length 10 takes 50
		// seconds, with f reaching 1 at its end.
		float f = s/dis;

		source_pos = Vector3.Lerp(origin_pos,target_pos,Mathf.Clamp01(f));

		UpdateTrans();

		if (f >= 1)
		{
			BeginMove();
		}
		UpdateRotation ();
	}

	void UpdateRotation()
	{
		// rotateTime restarts at 0 each leg and grows by 0.6 per second; from about 1.7 seconds
		// in, the rotation equals the expected heading exactly.
		rotateTime += Time.deltaTime * rotateSmooth;
		rotateTime = Mathf.Clamp01(rotateTime);
		Quaternion q = Quaternion.Lerp(trans.rotation,expectQuat,rotateTime);
		trans.rotation = q;
		if (cam != null)
		{
			// The camera shares the object's position and is tilted rotateAngle degrees about the
			// object's local x axis.
			Quaternion camQuat = q * Quaternion.AngleAxis(rotateAngle,Vector3.right);
			cam.rotation = camQuat;
		}
	}

	void UpdateTrans()
	{
		trans.position = source_pos;
		trans.position = source_pos.normalized * radius;

		Vector3 toCamera = trans.position.normalized;
		Vector3 toTarget = target_pos.normalized;

		Vector3 axsi = Vector3.Cross(toCamera,toTarget);

		// Forward is the tangent toward the target and up is the outward normal, so the object
		// faces along its path over the surface.
		expectQuat = Quaternion.LookRotation(Vector3.Cross(axsi,toCamera),toCamera);

		if (cam != null)
		{
			cam.position = trans.position;
		}
	}

	void OnComplete()
	{
		BeginMove();
	}

	/// <summary>
	/// 在地图开全时随机地图，地图没开则取随机数，并考虑将home加入使用
	/// </summary>
	/// <param name="considerHome"></param>
	/// <returns></returns>
	Vector3 GetRadomPosition(bool considerHome = false)
	{
		int gridID = planetIDs [Random.Range (0,planetIDs.Count)];

		if (considerHome && bFirst)
		{
			bFirst = false;
			gridID = WorldPlanetUtil.Instance().mHomeID;
		}
		// An invalid ID is logged and replaced by a fresh random draw without the home option.
		if(!WorldPlanetUtil.Instance().IsPlanetIDValid(gridID))
		{
			LogDebug.LogError("Planet is Invalid:"+gridID);
			return GetRadomPosition (false);
		}
		return WorldPlanetUtil.Instance().getIndexPosition(gridID).normalized * radius;
	}
}
