/*
 * Keeps its object alive across scene loads and forwards lifecycle events to Analytics: resume at
 * start, pause and resume in turn on each pause callback, and kill on quit.
 */
using Umeng;
using UnityEngine;

public class UmengManager : MonoBehaviour
{
	private bool isPause = true;

	void Start()
	{
		DontDestroyOnLoad(transform.gameObject);
		Analytics.onResume(Analytics.AppKey, Analytics.ChannelId);
	}
	void OnApplicationPause()
	{
		if (isPause)
		{
			Analytics.onPause();
		}
		else
		{
			Analytics.onResume(Analytics.AppKey, Analytics.ChannelId);
		}
		isPause = !isPause;
	}
	void OnApplicationQuit()
	{
		Analytics.onKillProcess();
	}
}
