/*
 * Starts Umeng analytics with logging on, then each frame draws two buttons whose clicks call
 * GA.StartLevel and GA.FinishLevel with one fixed level name.
 */
using Umeng;
using UnityEngine;

public class Example : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		Analytics.StartWithAppKeyAndChannelId("app key", "App Store");
		Analytics.SetLogEnabled(true);
	}

	void OnGUI()
	{
		if (GUI.Button(new Rect(150, 100, 500, 100), "StartLevel"))
		{
			GA.StartLevel("your level name");
		}

		if (GUI.Button(new Rect(150, 300, 500, 100), "FinishLevel"))
		{
			GA.FinishLevel("your level name");
		}
	}


}
