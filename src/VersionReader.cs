/*
 * On Awake, reads the local version, stores it on the Game singleton, and shows its channel form
 * as "Version ..." on this object's UILabel.
 */
using UnityEngine;
using System;

public class VersionReader : MonoBehaviour
{
	private UILabel labVersion;

	private void Awake()
	{
		LogVersion();
		// Requires a UILabel on this same GameObject.
		labVersion = base.GetComponent<UILabel>();
		ZENTAFENVersion localVersion = Singleton<VersionManager>.Instance.GetLocalVersion();
		labVersion.text = "Version " + Singleton<VersionManager>.Instance.GetChannelVersion(localVersion);
	}

	private void LogVersion()
	{
		Singleton<Game>.Instance.versionInfo = Singleton<VersionManager>.Instance.GetLocalVersion();
	}
}
